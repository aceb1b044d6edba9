/*
 * Moves a projectile at a fixed speed each physics step, either right or down in its own local
 * frame. It removes itself, spawning a hit effect, when it overlaps a ground-layer collider tagged
 * HardObstacle, and removes itself with no effect while the public camera is panning.
 */
using UnityEngine;

public class RangerBulletMoveTrail : MonoBehaviour
{
    [SerializeField]
    private LayerMask m_WhatIsGround;
    public int moveSpeed = 60;
    public int damage = 1;

    public bool down;
    public float k_GroundedRadius = .4f;
    public GameObject hitEffect;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Translate works in local space, so a rotated projectile travels along its own rotated
        // axes, at moveSpeed units per second scaled by the fixed step.
        if (down)
        {
            transform.Translate(Vector3.down * Time.fixedDeltaTime * moveSpeed);
        }
        else
        {
            transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeed);
        }

        // Checking if you ran into the ground
        Collider2D collider = Physics2D.OverlapCircle(transform.position, k_GroundedRadius, m_WhatIsGround);

        if (collider != null)
        {
            if (collider.CompareTag("HardObstacle"))
            {
                DestroyProjectile();
            }
        }

        // Destroy yourself if the camera is panning
        if(PublicCamera.instance != null && PublicCamera.instance.panning)
        {
            Destroy(gameObject);
        }
    }

    void DestroyProjectile()
    {
        Instantiate(hitEffect, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
