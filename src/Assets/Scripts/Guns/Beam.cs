/*
 * A beam projectile that destroys itself destroyTimer seconds after Start. When it enters an enemy
 * head collider, or a body collider if canBodyShot is set, it computes damage from the owner's
 * PlayerStats. It then spawns a floating damage number and a hit effect, and reports the damage.
 * Only a copy marked local passes the computed amount; other copies pass zero but still show the
 * number and the effect.
 */
using UnityEngine;
using UnityEngine.UI;
public class Beam : MonoBehaviour
{
    public float destroyTimer = 1;
    public GameObject headDmgPrefab;
    public GameObject bodyDmgPrefab;
    public GameObject headHitEffect;
    public GameObject bodyHitEffect;
    public float dmgModifier = 1;
    private float dmgToDeal;
    public bool canBodyShot;
    public bool allyBullet;
    private float whenDestroy;
    private bool longDistBullet;
    private float stopSpawnTime;
    [HideInInspector] public PlayerStats stats;
    public bool airShot;
    public bool groundShot;
    public bool local;
    /// <summary>
    /// Start reads stats, so the spawner must assign it before Start runs; BeamGun does this right
    /// after Instantiate.
    /// </summary>
    public void Start() {
        whenDestroy = Time.time + destroyTimer;
        if(!allyBullet) {
            dmgToDeal = stats.damageChangerWeapon;
        } else {
            dmgToDeal = stats.allyDamage;
        }
    }
    void OnTriggerEnter2D(Collider2D collision) {
        if(collision.CompareTag("EnemyHead")) {
            HeadDamaged headDamaged = collision.transform.GetComponent<HeadDamaged>();
            Enemy enemy = headDamaged.enemyParent;
                // Damage is built as (base + flat boosts) × (headShotBoost + modifier boosts) ×
                // dmgModifier, rounded up. For example, base 10, firstShotBoost 3, headShotBoost 2
                // and dmgModifier 1.25 give 13 × 2 × 1.25 = 32.5, which becomes 33.
                float dmgToDeal = this.dmgToDeal;
                // firstShot is consumed by whichever copy hits first, local or not, so the bonus
                // applies once per enemy.
                if(enemy.firstShot) {
                    dmgToDeal += stats.statBoost.firstShotBoost;
                    enemy.firstShot = false;
                }
                if(stats.statBoost.maniacBoost > 0 && stats.statBoost.maniacOn) {
                    dmgToDeal += stats.statBoost.maniacBoost;
                }
                if(stats.statBoost.renegade) {
                    // renegade adds the enemy's consecutive-shot count as flat damage.
                    dmgToDeal += enemy.consecuitveShots;
                }
                float projDmgModifier = stats.headShotBoost; 
                if(stats.statBoost.airShotBoost > 0 && airShot) {
                    projDmgModifier += stats.statBoost.airShotBoost;
                }
                if(stats.statBoost.groundShotBoost > 0 && groundShot) {
                    projDmgModifier += stats.statBoost.groundShotBoost;
                }
                if(stats.statBoost.viciousHeartBoost) {
                    // vicious heart adds 10 percent of maxHealth to the multiplier; maxHealth 50
                    // adds 5.
                    projDmgModifier += stats.maxHealth * 0.1f;
                }
                float damage = dmgToDeal * projDmgModifier;
                damage *= dmgModifier;
                damage = Mathf.Ceil(damage);
                GameObject text = Instantiate(headDmgPrefab, collision.transform.position, Quaternion.Euler(0f, 0f, 0f));
                text.GetComponent<Text>().text = ((int)damage).ToString();
                if(local) {
                    headDamaged.dmgEnemy((int)damage); 
                } else {
                    headDamaged.dmgEnemy(0);
                }
                Instantiate(headHitEffect, collision.transform.position, Quaternion.identity);
        }

        // Body hits use the same formula as head hits, but with bodyShotBoost as the multiplier
        // base.
        if(canBodyShot) {
            if(collision.CompareTag("EnemyBody")) {
                BodyDamaged bodyDamaged = collision.transform.GetComponent<BodyDamaged>();
                Enemy enemy = bodyDamaged.enemyParent;
                float dmgToDeal = this.dmgToDeal;
                if(enemy.firstShot) {
                    dmgToDeal += stats.statBoost.firstShotBoost;
                    enemy.firstShot = false;
                }
                if(stats.statBoost.maniacBoost > 0 && stats.statBoost.maniacOn) {
                    dmgToDeal += stats.statBoost.maniacBoost;
                }
                if(stats.statBoost.renegade) {
                    dmgToDeal += enemy.consecuitveShots;
                }
                float projDmgModifier = stats.bodyShotBoost; 
                if(stats.statBoost.airShotBoost > 0 && airShot) {
                    projDmgModifier += stats.statBoost.airShotBoost;
                }
                if(stats.statBoost.groundShotBoost > 0 && groundShot) {
                    projDmgModifier += stats.statBoost.groundShotBoost;
                }
                if(stats.statBoost.viciousHeartBoost) {
                    projDmgModifier += stats.maxHealth * 0.1f;
                }
                float damage = dmgToDeal * projDmgModifier;
                damage *= dmgModifier;
                damage = Mathf.Ceil(damage);
                GameObject text = Instantiate(bodyDmgPrefab, collision.transform.position, Quaternion.Euler(0f, 0f, 0f));
                text.GetComponent<Text>().text = ((int)damage).ToString();
                if(local) {
                    bodyDamaged.dmgEnemy((int)damage); 
                } else {
                    bodyDamaged.dmgEnemy(0);
                }
                Instantiate(bodyHitEffect, collision.transform.position, Quaternion.identity);
            }
        }
       
    }
    /// <summary>
    /// Lifetime is checked each physics step, so the beam lives at least destroyTimer seconds
    /// whether or not it hits.
    /// </summary>
    void FixedUpdate() {
        if(Time.time > whenDestroy) {
            Destroy(gameObject);
        }
    }

    void DestroyProjectile() {
        Destroy(gameObject);
    }

}
