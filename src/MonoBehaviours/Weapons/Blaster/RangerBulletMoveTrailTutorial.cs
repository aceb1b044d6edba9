/*
 * Moves an enemy bullet along its local right at moveSpeed units per second and tests an overlap
 * circle each physics step. Any hit on m_WhatIsGround destroys it and spawns a hit effect. A
 * Player-tagged hit also deals damage, unless the player is invulnerable or its tutorial
 * controller is disabled.
 */
using UnityEngine;
public class RangerBulletMoveTrailTutorial : MonoBehaviour
{
    public int moveSpeed = 60;
    public int damage = 1;

    public float k_GroundedRadius = .4f; // Radius of the overlap circle used for hit detection

    [SerializeField] private LayerMask m_WhatIsGround;
    public GameObject hitEffect;

    void OnDrawGizmosSelected()
    {
        // Draw a green sphere at the transform's position
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }

    void FixedUpdate()
    {
        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeed);
        Collider2D col = Physics2D.OverlapCircle(transform.position, k_GroundedRadius, m_WhatIsGround);
        if (col != null)
        {
            if (col.CompareTag("Player") && !col.GetComponent<PlayerTutorial>().invulnerableState && col.GetComponent<PlatformerCharacter2DTutorial>().enabled) 
            {
                col.GetComponent<PlayerTutorial>().DamagePlayer(damage);
            }
            DestroyProjectile();
        }
    }

    void DestroyProjectile()
    {
        Instantiate(hitEffect, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
