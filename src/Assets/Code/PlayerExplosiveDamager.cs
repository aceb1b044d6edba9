using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;
#if UNITY_EDITOR
using UnityEditor.Build.Content;
#endif
using UnityEngine.Events;

public class PlayerExplosiveDamager : MonoBehaviour
{
    public float dmgModifier = 1;
    public GameObject bodyDmgPrefab;
    public GameObject headDmgPrefab;

    public PlayerStats stats;
    public bool airShot;
    public bool groundShot;
    public bool local;

    void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.CompareTag("EnemyHead"))
        {
            float localDmgtoDeal = stats.explosiveDamageChangerWeapon;

            var head = collision.transform.GetComponent<HeadDamaged>();
            var parent = head.enemyParent;

            if (parent.firstShot == true)
            {
                localDmgtoDeal += stats.statBoost.firstShotBoost;
                parent.firstShot = false;
            }

            if (stats.statBoost.maniacBoost > 0 && stats.statBoost.maniacOn == true)
            {
                localDmgtoDeal += stats.statBoost.maniacBoost;
            }

            if (stats.statBoost.renegade == true)
            {
                localDmgtoDeal += parent.consecuitveShots;
            }

            float shotbonus = stats.headShotBoost;
            if (stats.statBoost.airShotBoost > 0 && airShot)
            {
                shotbonus += stats.statBoost.airShotBoost;
            }
            if (stats.statBoost.groundShotBoost > 0 && groundShot)
            {
                shotbonus += stats.statBoost.groundShotBoost;
            }

            if (stats.statBoost.viciousHeartBoost == true)
            {
                shotbonus += stats.maxHealth * 0.1f;
            }

            localDmgtoDeal = localDmgtoDeal * shotbonus;
            localDmgtoDeal *= dmgModifier;
            localDmgtoDeal = Mathf.Ceil(localDmgtoDeal);

            GameObject damageIndicator = Instantiate(headDmgPrefab, collision.transform.position, Quaternion.Euler(0, 0, 0));
            damageIndicator.GetComponent<Text>().text = localDmgtoDeal.ToString();

            if (local)
            {
                head.dmgEnemy((int)localDmgtoDeal);
            }
            else
            {
                head.dmgEnemy(0);
            }

        }

        if (collision.CompareTag("EnemyBody"))
        {
            float localDmgtoDeal = stats.explosiveDamageChangerWeapon;

            var body = collision.transform.GetComponent<BodyDamaged>();
            var parent = body.enemyParent;

            if (parent.firstShot == true)
            {
                localDmgtoDeal += stats.statBoost.firstShotBoost;
                parent.firstShot = false;
            }

            if (stats.statBoost.maniacBoost > 0 && stats.statBoost.maniacOn == true)
            {
                localDmgtoDeal += stats.statBoost.maniacBoost;
            }
            if (stats.statBoost.renegade == true)
            {
                localDmgtoDeal += parent.consecuitveShots;
            }

            float shotbonus = stats.bodyShotBoost;
            if (stats.statBoost.airShotBoost > 0 && airShot)
            {
                shotbonus += stats.statBoost.airShotBoost;
            }
            if (stats.statBoost.groundShotBoost > 0 && groundShot)
            {
                shotbonus += stats.statBoost.groundShotBoost;
            }

            if (stats.statBoost.viciousHeartBoost == true)
            {
                shotbonus += stats.maxHealth * 0.1f;
            }

            float localdmgtodeal = localDmgtoDeal * shotbonus;
            localdmgtodeal *= dmgModifier;
            localdmgtodeal = Mathf.Ceil(localdmgtodeal);

            GameObject damageIndicator = Instantiate(bodyDmgPrefab, collision.transform.position, Quaternion.Euler(0, 0, 0));
            damageIndicator.GetComponent<Text>().text = localdmgtodeal.ToString();

            if (local)
            {
                body.dmgEnemy((int)localdmgtodeal);
            }
            else
            {
                body.dmgEnemy(0);
            }

        }
        if (collision.CompareTag("Building"))
        {
            if (collision.GetComponent<BlockHealth>() != null)
            {
                collision.GetComponent<BlockHealth>().dmgBlock(1);
            }
            if (collision.GetComponent<GridLayout>() != null)
            {
                Vector3Int localPlace = collision.GetComponent<GridLayout>().WorldToCell(transform.position);
                Tilemap map = collision.GetComponent<Tilemap>();

                Vector3Int cellPos = map.WorldToCell(collision.transform.position);



                for (int a = 0; a < 3; a++)
                {
                    for (int b = 0; b < 3; b++)
                    {
                        map.SetTile(new Vector3Int(localPlace.x - 1 + a, localPlace.y + 1 - b, localPlace.z), null);
                    }
                }
            }
        }

        if (collision.CompareTag("PickupHolder"))
        {
            collision.GetComponent<PickupHolder>().BreakHolder();
        }
    }
}
