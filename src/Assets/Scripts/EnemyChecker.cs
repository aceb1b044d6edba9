/*
 * Trigger region that wakes enemies and plays proximity sounds. A collider tagged EnemyHead
 * entering it sets active on the EnemyActivator two levels above that collider. For sounds,
 * soundToTag, sounds and soundSourceCount are parallel arrays: enter and exit adjust the count for
 * each matching tag, and each physics step plays sounds[i] while its count is above zero and stops
 * it at zero.
 */
using UnityEngine;

public class EnemyChecker : MonoBehaviour
{
    public bool soundsInvolved = true;
    public string[] soundToTag;
    public AudioSource[] sounds;
    /// <summary>
    /// Must be at least as long as soundToTag, as must sounds, since all three are indexed by the
    /// same i.
    /// </summary>
    public int[] soundSourceCount;
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("EnemyHead"))
        {
            col.transform.parent.transform.parent.GetComponent<EnemyActivator>().active = true;
        }
        if (!soundsInvolved)
            return;
        for(int i = 0; i < soundToTag.Length; i++)
        {
            if (col.CompareTag(soundToTag[i]))
            {
                // Each tagged collider adds one, so two inside give a count of 2 and the sound
                // keeps playing until both leave.
                soundSourceCount[i] = soundSourceCount[i] + 1;
            }
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (!soundsInvolved)
            return;
        for (int i = 0; i < soundToTag.Length; i++)
        {
            if (col.CompareTag(soundToTag[i]))
            {
                soundSourceCount[i] = soundSourceCount[i] - 1;
            }
        }
    }
    void FixedUpdate()
    {
        if (!soundsInvolved)
            return;
        for(int i = 0; i < soundToTag.Length; i++)
        {
            if (soundSourceCount[i] > 0)
            {
                if (!sounds[i].isPlaying)
                {
                    sounds[i].Play();
                }
            }
            else
            {
                if (sounds[i].isPlaying)
                {
                    sounds[i].Stop();
                }
            }
        }
            
    }
}
