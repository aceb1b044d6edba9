/*
 * After bombDropped is set, spawns hitEffect and removes itself once anything on whatToBlowUp lies
 * within explosionRadius.
 */
using UnityEngine;

public class EnemyBomb : MonoBehaviour
{
    public int bombDuration = 5;
    public float explosionRadius = 1f;
    public int damage = 1;
    [HideInInspector]
    public bool bombDropped = false;

    public GameObject hitEffect;
    public LayerMask whatToBlowUp;

    void FixedUpdate()
    {
        if (bombDropped)
        {
            if (Physics2D.OverlapCircle(transform.position, explosionRadius, whatToBlowUp) != null)
            {
                DestroyProjectile();
            }
            // This runs again on every step while the bomb is dropped, so the earliest timer
            // removes it bombDuration seconds after the drop if nothing sets it off.
            Destroy(this.gameObject, bombDuration);
        }

    }

    void DestroyProjectile()
    {
        Instantiate(hitEffect, transform.position, Quaternion.identity);
        Destroy(this.gameObject);
    }



}
