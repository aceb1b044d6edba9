/*
 * Keeps three screen-shake bools on the camera's Animator in step with three end times. Each
 * ScreenShake call can push its own end time out, and every fixed step turns its bool on while
 * that time lies ahead and off once it has passed, so the small, medium and large shakes run
 * independently.
 */
using UnityEngine;

public class Camera2DFollow : MonoBehaviour
{
    public Animator camAnim;

    private float smallShakeEnd; //when the current screenshake will end
    private float medShakeEnd;
    private float largeShakeEnd;

    private void FixedUpdate()
    {
        if (smallShakeEnd > Time.time)
        {
            // Reading the bool first means SetBool runs only when the state changes.
            if (!camAnim.GetBool("SmallScreenShaking"))
            {
                camAnim.SetBool("SmallScreenShaking", true);
            }
        }
        else if (camAnim.GetBool("SmallScreenShaking"))
        {
            camAnim.SetBool("SmallScreenShaking", false);
        }

        if (medShakeEnd > Time.time)
        {
            if (!camAnim.GetBool("MedScreenShaking"))
            {
                camAnim.SetBool("MedScreenShaking", true);
            }
        }
        else if (camAnim.GetBool("MedScreenShaking"))
        {
            camAnim.SetBool("MedScreenShaking", false);
        }

        if (largeShakeEnd > Time.time)
        {
            if (!camAnim.GetBool("LargeScreenShaking"))
            {
                camAnim.SetBool("LargeScreenShaking", true);
            }
        }
        else if (camAnim.GetBool("LargeScreenShaking"))
        {
            camAnim.SetBool("LargeScreenShaking", false);
        }
    }

    /// <summary>
    /// Begin screen shake
    /// </summary>
    /// <param name="x">how long to shake</param>
    public void ScreenShakeSmall(float x)
    {
        // A shorter shake never cuts a longer one short: at time 10 with an end at 13,
        // ScreenShakeSmall(1) gives 11, so 13 stays.
        if (Time.time + x > smallShakeEnd)
        {
            smallShakeEnd = Time.time + x;
        }
    }

    public void ScreenShakeMed(float x)
    {
        if (Time.time + x > medShakeEnd)
        {
            medShakeEnd = Time.time + x;
        }
    }

    public void ScreenShakeLarge(float x)
    {
        if (Time.time + x > largeShakeEnd)
        {
            largeShakeEnd = Time.time + x;
        }
    }
}
