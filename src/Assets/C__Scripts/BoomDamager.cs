/*
 * Short-lived explosion hitbox: damages players whose PlatformerCharacter2D is enabled when they
 * enter, and removes this component after selfDestructTimer seconds.
 */
using UnityEngine;

public class BoomDamager : MonoBehaviour
{
    public int damage = 1;
    public float selfDestructTimer = 0.2f;

    void Start()
    {
        Destroy(this, selfDestructTimer);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && collision.GetComponent<PlatformerCharacter2D>().enabled)
        {
            collision.GetComponent<Player>().DamagePlayer(damage);
        }
    }
}
