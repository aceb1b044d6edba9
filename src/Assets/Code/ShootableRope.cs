using UnityEngine;

public class ShootableRope : MonoBehaviour
{
    // The block the rope holds up; its body stays put until the rope is cut
    public HangingBlock hangingBlock;

    public void SnapRope()
    {
        hangingBlock.rb.bodyType = RigidbodyType2D.Dynamic;
        Destroy(gameObject);
    }
}
