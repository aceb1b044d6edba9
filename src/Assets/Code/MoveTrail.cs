using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor.Build.Content;
#endif
using UnityEngine.Events;

public class MoveTrail : MonoBehaviour
{
    public float destroyTimer = 1;
    public int moveSpeed = 50;
    public float dmgModifier = 1;
    public HomingModifier homingModifier;
    public GameObject bodyDmgPrefab;
    public GameObject headDmgPrefab;
    public GameObject obstacleHitEffect;
    public GameObject hardObstacleHitEffect;
    public GameObject headHitEffect;
    public GameObject bodyHitEffect;    
    public GameObject miniBullets;
    public GameObject soundOnHit;

    float dmgToDeal;
    [SerializeField] private LayerMask m_WhatIsGround;
    public float k_GroundedRadius = .55f;
    public bool miniBullet;
    public float miniBulletOffset = 0.8f;
    public float miniBulletDMGModifier = 0.25f;
    public bool allyBullet;

    private float whenDestroy;

    // Start is called before the first frame update
    public void Start()
    {
        if (GameMaster.gm == null)
        {
            Debug.LogError("Gm not found");
        }
        else if (GameMaster.gm.area49)
        {
            destroyTimer *= 5f;
        }

        if (AccordionCamera.instance != null)
        {
            accordionCamera = AccordionCamera.instance;
        }
        else
        {
            Debug.LogError("accordion camera not found");
        }
        whenDestroy = Time.time + destroyTimer;

        if(!allyBullet)
        dmgToDeal = stats.damageChangerWeapon;

        else
            dmgToDeal=stats.allyDamage;

    }
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }
    private float lastDistance = 1000f;

    private bool movingRight = true;

    private bool longDistBullet;

    [HideInInspector]
    public PlayerStats stats;
    public bool airShot;
    public bool groundShot;
    public bool local;

    private float rotateAmount;
    void FixedUpdate()
    {
        if (accordionCamera != null)
        {
            if (transform.position.x > accordionCamera.transform.position.x + 62f || transform.position.x < accordionCamera.transform.position.x -62f || transform.position.y > accordionCamera.transform.position.y + 40f || transform.position.y < accordionCamera.transform.position.y - 40f)
            {
                DestroyProjectile();
                return;
            }
        }

       

        if (!stopDirectionFinding)
        {
            if (directionDetermined)
            {
                if (transform.position.x - lastX >= 0)
                {
                    movingRight = true;
                }
                else
                {
                    movingRight = false;
                }
                stopDirectionFinding = true;
            }

            lastX = transform.position.x;
            directionDetermined = true;
        }



        if (!allyBullet && (Time.time >= whenDestroy - destroyTimer / 2f) && !longDistBullet)
        {
            dmgToDeal -= stats.statBoost.cqcBoost * dmgModifier;
            longDistBullet = true;
        }

        if (Time.time > whenDestroy)
        {
            
            Destroy(this.gameObject);
            return;
        }
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, k_GroundedRadius, m_WhatIsGround);
        if (colliders.Length != 0)
        {
            for (int i = colliders.Length, p = 0; p < i; p++)
            {
                if (colliders[p].CompareTag("EnemyBody"))
                {
                    i = p;

                    var body = colliders[p].transform.GetComponent<BodyDamaged>();
                    var parent = body.enemyParent;

                    if (parent.firstShot == true)
                    {
                        dmgToDeal += stats.statBoost.firstShotBoost;
                        parent.firstShot = false;
                    }


                    if (stats.statBoost.maniacBoost > 0 && stats.statBoost.maniacOn == true)
                    {
                        dmgToDeal += stats.statBoost.maniacBoost;
                    }

                    if (stats.statBoost.renegade == true)
                    {
                        dmgToDeal += parent.consecuitveShots;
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

                    float localdmgtodeal = dmgToDeal * shotbonus;
                    localdmgtodeal *= dmgModifier;
                    localdmgtodeal = Mathf.Ceil(localdmgtodeal);

                    GameObject damageIndicator = Instantiate(bodyDmgPrefab, transform.position, Quaternion.Euler(0, 0, 0));
                    damageIndicator.GetComponent<Text>().text = ((int)localdmgtodeal).ToString();

                    if(local)
                    {
                        body.dmgEnemy((int)localdmgtodeal);
                    }
                    else
                    {
                        body.dmgEnemy(0);
                    }

                    if(soundOnHit != null)
                    {
                        Instantiate(soundOnHit);
                    }

                    Instantiate(bodyHitEffect, transform.position, Quaternion.identity);
                    DestroyProjectile();
                }
                if (colliders[p].CompareTag("EnemyHead"))
                {
                    i = p;
                    var head = colliders[p].transform.GetComponent<HeadDamaged>();
                    var parent = head.enemyParent;

                    if (parent.firstShot == true)
                    {
                        dmgToDeal += stats.statBoost.firstShotBoost;
                        parent.firstShot = false;
                    }

                    if (stats.statBoost.maniacBoost > 0 && stats.statBoost.maniacOn == true)
                    {
                        dmgToDeal += stats.statBoost.maniacBoost;
                    }

                    if (stats.statBoost.renegade == true)
                    {
                        dmgToDeal += parent.consecuitveShots;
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

                    float localdmgtodeal = dmgToDeal * shotbonus;
                    localdmgtodeal *= dmgModifier;

                    localdmgtodeal = Mathf.Ceil(localdmgtodeal);

                    GameObject damageIndicator = Instantiate(headDmgPrefab, transform.position, Quaternion.Euler(0,0,0));
                    damageIndicator.GetComponent<Text>().text = ((int)localdmgtodeal).ToString();

                    if (local)
                    {
                        head.dmgEnemy((int)localdmgtodeal);
                    }
                    else
                    {
                        head.dmgEnemy(0);
                    }

                    


                    if (soundOnHit != null)
                    {
                        Instantiate(soundOnHit);
                    }

                    Instantiate(headHitEffect, transform.position, Quaternion.identity);

                    DestroyProjectile();
                }

                if (colliders[p].CompareTag("Rope"))
                {
                    colliders[p].transform.GetComponent<ShootableRope>().SnapRope();
                }

                if (colliders[p].CompareTag("PhysicsBlock"))
                {
                    i = p;
                    Instantiate(obstacleHitEffect, transform.position, Quaternion.identity);
                    DestroyProjectile();
                }
                if (colliders[p].CompareTag("HardObstacle"))
                {
                    i = p;
                    Instantiate(hardObstacleHitEffect, transform.position, Quaternion.identity);
                    DestroyProjectile();
                }

                if (colliders[p].CompareTag("PickupHolder"))
                {
                    i = p;
                    colliders[p].GetComponent<PickupHolder>().BreakHolder();
                    DestroyProjectile();
                }

                if (colliders[p].CompareTag("Water"))
                {
                    i = p;
                    if (colliders[p].GetComponent<WaterDamager>() != null)
                    {
                        colliders[p].GetComponent<WaterDamager>().BulletSplash(transform);
                    }
                    Destroy(this.gameObject);
                }
            }
        }

        if (homingModifier.closestEnemy != null)
        {
            if (movingRight)
            {
                if (lastDistance < Vector3.Distance(homingModifier.closestEnemy.position, transform.position))
                {
                    Debug.Log("Homing ended");
                }
                else
                {
                    Vector2 targetDir = homingModifier.closestEnemy.position - transform.position;
                    targetDir.Normalize();

                    rotateAmount = Vector3.Cross(targetDir, transform.right).z;

                    transform.Rotate(new Vector3(0, 0, -rotateAmount * homingModifier.homingStrength));
                }

                transform.Translate(Vector3.down * rotateAmount * homingModifier.homingStrength / 2f);
                lastDistance = Vector3.Distance(homingModifier.closestEnemy.position, transform.position);
            }
            else
            {
                if (lastDistance < Vector3.Distance(homingModifier.closestEnemy.position, transform.position))
                {
                    Debug.Log("Homing ended");
                }
                else
                {
                    Vector2 targetDir = homingModifier.closestEnemy.position - transform.position;
                    targetDir.Normalize();

                    rotateAmount = Vector3.Cross(targetDir, transform.right).z;

                    transform.Rotate(new Vector3(0, 0, -rotateAmount * homingModifier.homingStrength));
                }

                transform.Translate(Vector3.down * -rotateAmount * homingModifier.homingStrength / 2f);

                lastDistance = Vector3.Distance(homingModifier.closestEnemy.position, transform.position);
            }
        }


        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeed);
    }

    private void DestroyProjectile()
    {
        if (stats.statBoost.loadedBullets == true && !miniBullet)
        {
            GameObject p1 = Instantiate(miniBullets, transform.position + new Vector3(miniBulletOffset, 0, 0), Quaternion.Euler(0, 0, 0));
            p1.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p2 = Instantiate(miniBullets, transform.position + new Vector3(miniBulletOffset / 2, miniBulletOffset / 2, 0), Quaternion.Euler(0, 0, 45));
            p2.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p3 = Instantiate(miniBullets, transform.position + new Vector3(0, miniBulletOffset,0), Quaternion.Euler(0, 0, 90));
            p3.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p4 = Instantiate(miniBullets, transform.position + new Vector3(-miniBulletOffset / 2, miniBulletOffset / 2, 0), Quaternion.Euler(0, 0, 135));
            p4.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p5 = Instantiate(miniBullets, transform.position + new Vector3(-miniBulletOffset, 0, 0), Quaternion.Euler(0, 0, 180));
            p5.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p6 = Instantiate(miniBullets, transform.position + new Vector3(-miniBulletOffset / 2, -miniBulletOffset / 2, 0), Quaternion.Euler(0, 0, 225));
            p6.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p7 = Instantiate(miniBullets, transform.position + new Vector3(0, -miniBulletOffset, 0), Quaternion.Euler(0, 0, 270));
            p7.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            GameObject p8 = Instantiate(miniBullets, transform.position + new Vector3(miniBulletOffset / 2, -miniBulletOffset / 2, 0), Quaternion.Euler(0, 0, 315));
            p8.GetComponent<MoveTrail>().dmgModifier = dmgModifier * miniBulletDMGModifier;

            foreach (GameObject p in new[] { p1, p2, p3, p4, p5, p6, p7, p8 })
            {
                p.GetComponent<MoveTrail>().stats = stats;
                p.GetComponent<MoveTrail>().local = local;
            }

        }
        Destroy(gameObject);
    }

    bool directionDetermined;

    private float lastX;

    bool stopDirectionFinding;

    private AccordionCamera accordionCamera;


}
