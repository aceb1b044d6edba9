/*
 * Solid-collision version of the trigger damager: when a collider tagged Player hits it, it
 * applies plain damage once per contact, or calls Drowning with drownTime if resetOnHit is set.
 */
using UnityEngine;

public class EnemyDamagerCollision : MonoBehaviour
{
    public int damage = 1;
    [Header("If Reset")]
    public bool resetOnHit;
    public float drownTime = 1f;

    void OnCollisionEnter2D(Collision2D _colInfo)
    {
        if (_colInfo.collider.CompareTag("Player"))
        {
            if (!resetOnHit)
            {
                _colInfo.gameObject.GetComponent<Player>().DamagePlayer(damage);
            }
            else
            {
                _colInfo.gameObject.GetComponent<Player>().Drowning(damage, drownTime);
            }
        }
    }
}
