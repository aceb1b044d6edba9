/*
 * Destroys the linked sand block when an EnemyBody-tagged collider enters this trigger.
 */
using UnityEngine;

public class SandBlockActivator : MonoBehaviour
{
    public SandBlock sandBlock;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("EnemyBody"))
        {
            sandBlock.DestroySand();
        }
    }
}
