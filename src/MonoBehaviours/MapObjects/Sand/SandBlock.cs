/*
 * Plays the Crumble animation and removes the block after crumbleTime seconds.
 */
using UnityEngine;

public class SandBlock : MonoBehaviour
{
    public Animator anim;
    public float crumbleTime = 0.5f;

    public void DestroySand()
    {
        anim.SetTrigger("Crumble");
        Destroy(gameObject, crumbleTime);
    }
}
