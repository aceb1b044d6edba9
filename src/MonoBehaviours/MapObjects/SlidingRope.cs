using UnityEngine;

public class SlidingRope : MonoBehaviour
{
    // Speed along the rope; the rope's right is the way down it
    public float slideSpeed = 20f;

    // Called each fixed step while the player holds the rope
    public void RopeGrabbed(PlatformerCharacter2D player)
    {
        // transform.right has length 1, so the speed equals slideSpeed.
        player.lastRopeVelocity = transform.right * slideSpeed;
    }
}
