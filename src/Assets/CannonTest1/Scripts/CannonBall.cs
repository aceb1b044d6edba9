/*
 * Moves a cannonball along its local right axis on every physics step. It tests a circle for
 * colliders on the m_WhatIsGround layers and reacts according to the tag of the collider found. It
 * damages players, is stopped by solid tags and splashes into water.
 */
using UnityEngine;

public class CannonBall : MonoBehaviour
{
    public int moveSpeed = 60;
    public int damage = 1;

    const float k_GroundedRadius = 1.3f;
    [SerializeField] private LayerMask m_WhatIsGround;                          // A mask determining what is ground to the character

    public GameObject hitEffect;

    private void OnDrawGizmosSelected()
    {
        // Draw a green sphere at the transform's position
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }

    private void FixedUpdate()
    {
        // Translate uses local space by default. At moveSpeed 60 with a 0.02 s fixed step, that is
        // 1.2 units per step.
        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeed);

        // OverlapCircle returns one collider at most, so only one hit is handled per step. The
        // radius is the one the gizmo draws.
        Collider2D collider2D = Physics2D.OverlapCircle(transform.position, k_GroundedRadius, m_WhatIsGround);
        if (collider2D != null)
        {
            if (collider2D.CompareTag("Player"))
            {
                // A player who is invulnerable takes no damage, and the ball keeps flying.
                if (collider2D.GetComponent<Player>().invulnerableState == false)
                {
                    collider2D.GetComponent<Player>().DamagePlayer(damage);
                    DestroyProjectile();
                }
            }
            if (collider2D.CompareTag("Obstacle"))
            {
                DestroyProjectile();
            }
            if (collider2D.CompareTag("Building"))
            {
                DestroyProjectile();
            }
            if (collider2D.CompareTag("PhysicsBlock"))
            {
                DestroyProjectile();
            }
            if (collider2D.CompareTag("Water"))
            {
                collider2D.GetComponent<WaterDamager>().BulletSplash(transform);
                // Water destroys the ball without spawning hitEffect. WaterDamager shows the
                // splash instead.
                Destroy(gameObject);
            }
        }
    }
    void DestroyProjectile()
    {
        Instantiate(hitEffect, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
