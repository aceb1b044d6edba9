/*
 * Damages any player whose character controller is enabled when they touch this trigger. On entry
 * it applies plain damage, or calls Drowning with drownTime when resetOnHit is set; while the
 * player stays inside, only plain damage repeats each physics step.
 */
using UnityEngine;

public class EnemyDamager : MonoBehaviour
{
    public int damage = 1;
    [Header("If Reset")]
    public bool resetOnHit;
    public float drownTime = 1f;

    void OnTriggerEnter2D(Collider2D _colInfo)
    {
        // Players whose PlatformerCharacter2D is disabled take no damage.
        if (_colInfo.CompareTag("Player") && _colInfo.GetComponent<PlatformerCharacter2D>().enabled)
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
    void OnTriggerStay2D(Collider2D _colInfo)
    {
        if (_colInfo.CompareTag("Player") && _colInfo.GetComponent<PlatformerCharacter2D>().enabled)
        {
            if (!resetOnHit)
            {
                _colInfo.gameObject.GetComponent<Player>().DamagePlayer(damage);
            }
        }
    }
}
