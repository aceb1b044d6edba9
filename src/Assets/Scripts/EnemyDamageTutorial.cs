/*
 * Tutorial hazard that hurts a player whose PlatformerCharacter2DTutorial is enabled. Without
 * resetOnHit it calls DamagePlayer on entry and again on every step the player stays inside; with
 * resetOnHit it calls Drowning once per entry with drownTime and does nothing while the player
 * stays.
 */
using UnityEngine;

public class EnemyDamageTutorial : MonoBehaviour
{

    public int damage = 1;
    [Header("If Reset")]
    public bool resetOnHit = false;
    public float drownTime = 1;

    void OnTriggerEnter2D(Collider2D _colInfo)
    {
        if (_colInfo.CompareTag("Player") && _colInfo.GetComponent<PlatformerCharacter2DTutorial>().enabled)
        {
            if (!resetOnHit)
            {
                _colInfo.gameObject.GetComponent<PlayerTutorial>().DamagePlayer(damage);
            }
            else
            {
                _colInfo.gameObject.GetComponent<PlayerTutorial>().Drowning(damage, drownTime);
            }

        }
    }
    void OnTriggerStay2D(Collider2D _colInfo)
    {
        if (_colInfo.CompareTag("Player") && _colInfo.GetComponent<PlatformerCharacter2DTutorial>().enabled)
        {
            if (!resetOnHit)
            {
                _colInfo.gameObject.GetComponent<PlayerTutorial>().DamagePlayer(damage);
            }
        }
    }
}
