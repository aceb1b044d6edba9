/*
 * On the server, deals 9999 damage to any EnemyHead collider entering this trigger.
 */
using UnityEngine;
using Mirror;

public class BossKiller : NetworkBehaviour
{
    private void OnTriggerEnter2D(Collider2D _colInfo)
    {
        if (_colInfo.CompareTag("EnemyHead") && isServer)
        {
            _colInfo.GetComponent<HeadDamaged>().dmgEnemy(9999);
        }
    }
}
