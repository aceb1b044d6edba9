/*
 * Applies a player weapon's damage to enemy heads it touches, then removes itself after
 * destroyTimer. Start takes a base damage from the owner's PlayerStats. Each head hit adds flat
 * bonuses to that base and builds a headshot multiplier from stat boosts. The result is scaled by
 * dmgModifier, rounded up, shown as a popup and sent to the enemy's head hitbox.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstrumentAttack : MonoBehaviour
{
    public GameObject bodyDmgPrefab;
    public GameObject headDmgPrefab;
    public GameObject headHitEffect;
    public GameObject bodyHitEffect;

    private float dmgToDeal;

    public float destroyTimer = 1f;
    public float dmgModifier = 1f;
    public bool allyBullet;

    private float whenDestroy;

    [HideInInspector] public PlayerStats stats;

    public bool airShot;

    public bool groundShot;

    public bool local;

    public void Start()
    {
        // stats must be set before Start runs; InstrumentGun assigns it right after Instantiate,
        // and Unity calls Start later.
        whenDestroy = Time.time + destroyTimer;
        if (!allyBullet)
        {
            dmgToDeal = stats.damageChangerWeapon;
        }
        else
        {
            dmgToDeal = stats.allyDamage;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("EnemyHead"))
        {
            HeadDamaged enemyHitBox = collision.transform.GetComponent<HeadDamaged>();
            Enemy enemy = enemyHitBox.enemyParent;
            // A local copy keeps per-hit bonuses from piling up in the field across hits.
            float dmgToDeal = this.dmgToDeal;
            if (enemy.firstShot)
            {
                dmgToDeal += stats.statBoost.firstShotBoost;
                // The first-shot bonus is used up on the first head hit against each enemy.
                enemy.firstShot = false;
            }
            if (stats.statBoost.maniacBoost > 0 && stats.statBoost.maniacOn)
            {
                dmgToDeal += stats.statBoost.maniacBoost;
            }
            if (stats.statBoost.renegade)
            {
                dmgToDeal += enemy.consecuitveShots;
            }
            float boostedDmg = stats.headShotBoost;
            if (stats.statBoost.airShotBoost > 0 && airShot)
            {
                boostedDmg += stats.statBoost.airShotBoost;
            }
            if (stats.statBoost.groundShotBoost > 0 && groundShot)
            {
                boostedDmg += stats.statBoost.groundShotBoost;
            }
            if (stats.statBoost.viciousHeartBoost)
            {
                boostedDmg += stats.maxHealth * 0.1f;
            }
            // Example: base 10 plus firstShotBoost 5 gives 15; headShotBoost 2 plus airShotBoost
            // 0.5 gives 2.5. 15 × 2.5 × dmgModifier 1 is 37.5, rounded up to 38.
            float dmgDealt = dmgToDeal * boostedDmg;
            dmgDealt *= dmgModifier;
            dmgDealt = Mathf.Ceil(dmgDealt);
            GameObject dmgPopUp = Instantiate(headDmgPrefab,collision.transform.position, Quaternion.Euler(0,0,0));
            Text textBox = dmgPopUp.GetComponent<Text>();
            textBox.text = ((int)dmgDealt).ToString();
            // Only the local owner's copy deals real damage; other copies send 0 but still show
            // the popup.
            if (local)
            {
                enemyHitBox.dmgEnemy((int)dmgDealt);
            }
            else
            {
                enemyHitBox.dmgEnemy(0);
            }
            GameObject hitEffect = Instantiate(headHitEffect, collision.transform.position, Quaternion.identity);
        }
    }

    void FixedUpdate()
    {
        // A hit does not destroy the object, so it can strike several heads until this timer
        // expires.
        if (Time.time > whenDestroy)
        {
            Destroy(this.gameObject);
        }
    }

    private void DestroyProjectile()
    {
        Destroy(gameObject);
    }
}
