/*
 * When the block's trigger touches a Water-tagged collider, it plays the HitWater animation,
 * freezes its Rigidbody2D fully and spawns a splash at splashOffset from its position.
 */
using UnityEngine;

public class HangingBlock : MonoBehaviour
{
    public Animator anim;

    public Rigidbody2D rb;

    public GameObject splashPrefab;

    public Vector3 splashOffset;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Water"))
        {
            JustHitWater();
        }
    }

    public void JustHitWater()
    {
        anim.SetTrigger("HitWater");
        rb.constraints = RigidbodyConstraints2D.FreezeAll;
        Instantiate(splashPrefab, transform.position + splashOffset, transform.rotation);

    }
}
