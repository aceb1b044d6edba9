/*
 * Moves an explosive projectile each physics step and can steer it toward the enemy a
 * HomingModifier reports. It detonates either on contact or when a countdown runs out. Leaving a
 * box 62 units sideways and 40 units vertically around the AccordionCamera removes it with no
 * effect. Its travel direction is sampled over its first two steps and decides which way the
 * homing sidestep goes. Detonation spawns a hit effect and passes the shot's flags, locality and
 * PlayerStats to that effect's PlayerExplosiveDamager.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class ExplosiveMoveTrail : MonoBehaviour {

    private AccordionCamera accordionCamera;
    public HomingModifier homingModifier;
    /// <summary>
    /// Distance to the homing target on the previous step; the large start value lets the first
    /// step always turn.
    /// </summary>
    float lastDistance = 1000;
    /// <summary>
    /// Assumed rightward until the second physics step measures the direction.
    /// </summary>
    bool movingRight = true;
    public int moveSpeedX = 50;
    public int moveSpeedY;
    public GameObject hitEffect;
    public GameObject hardObstacleHitEffect;
    public Text timer;

    public float k_GroundedRadius = .55f; // Radius of the overlap circle used for hit detection
    [SerializeField] private LayerMask m_WhatIsGround;    // A mask determining what the projectile hits
    public bool airShot;
    public bool groundShot;
    public bool local;
    public PlayerStats stats;
    public bool timed;
    /// <summary>
    /// Compared with Time.time, so it is an absolute time, not a duration.
    /// </summary>
    public float explosionTime;
    float rotateAmount;
    bool directionDetermined;
    float lastX;
    bool stopDirectionFinding;

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }

    public void Start()
    {
        if (AccordionCamera.instance != null)
        {
            accordionCamera = AccordionCamera.instance;
        } else
        {
            Debug.LogError("accordion camera not found");
        }
    }

    void FixedUpdate ()
    {
        // Without a camera the off-screen removal is skipped, and the projectile lives until it
        // hits something or times out.
        if (accordionCamera != null)
        {
            if (transform.position.x > accordionCamera.transform.position.x + 62)
            {
                Destroy(gameObject);
                return;
            }
            if (transform.position.x < accordionCamera.transform.position.x - 62)
            {
                Destroy(gameObject);
                return;
            }
            if (transform.position.y > accordionCamera.transform.position.y + 40)
            {
                Destroy(gameObject);
                return;
            }
            if (transform.position.y < accordionCamera.transform.position.y - 40)
            {
                Destroy(gameObject);
                return;
            }

        }

        // The first step only records lastX; the second compares against it, with no movement
        // counting as rightward, and the check then stops for good.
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


        // Timed projectiles skip all contact checks and explode only when the clock runs out.
        if (!timed)
        {
            Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, k_GroundedRadius, m_WhatIsGround);
            if (colliders.Length != 0)
            {
                for (int i = 0, length = colliders.Length; i < length; i++)
                {
                    if (colliders[i].gameObject != gameObject)
                    {
                        if (colliders[i].CompareTag("EnemyBody"))
                        {
                            // Setting length to i ends the loop after this collider, while the
                            // other tag checks on the same collider still run; ropes leave length
                            // unchanged, so the projectile flies on through them.
                            length = i;
                            DestroyProjectile();
                        }
                        if (colliders[i].CompareTag("EnemyHead"))
                        {
                            length = i;
                            DestroyProjectile();
                        }

                        if (colliders[i].CompareTag("Rope"))
                        {
                            colliders[i].transform.GetComponent<ShootableRope>().SnapRope();
                        }

                        if (colliders[i].CompareTag("PhysicsBlock"))
                        {
                            length = i;
                            DestroyProjectile();
                        }

                        // Hard obstacles remove the projectile with a different effect and no
                        // PlayerExplosiveDamager setup.
                        if (colliders[i].CompareTag("HardObstacle"))
                        {
                            length = i;
                            Instantiate(hardObstacleHitEffect, transform.position, Quaternion.identity);
                            Destroy(gameObject);
                        }

                        if (colliders[i].CompareTag("PickupHolder"))
                        {
                            length = i;
                            colliders[i].GetComponent<PickupHolder>().BreakHolder();
                            DestroyProjectile();
                        }
                    }
                }
            }
        }
        else
        {
            if (Time.time < explosionTime)
            {
                // The int cast truncates, so 2.7 seconds left shows "2" and the final second shows
                // "0".
                int countDown = (int)(explosionTime - Time.time);
                if (countDown >= 0)
                {
                    timer.text = countDown.ToString();
                }
                
            }
            else
            {
                DestroyProjectile();
            }
        }


        // Homing runs whenever the HomingModifier holds a target, in both timed and untimed mode.
        if (homingModifier.closestEnemy != null)
        {
            if (movingRight)
            {
                // Once the target is farther than on the previous step, no turn is made this step;
                // the sidestep below still uses the last computed rotateAmount.
                if (lastDistance < Vector3.Distance(homingModifier.closestEnemy.position, transform.position))
                {
                    Debug.Log("Homing ended");
                }
                else
                {
                    Vector2 direction = homingModifier.closestEnemy.position - transform.position;
                    direction.Normalize();
                    // The cross product's z is the signed turn. Facing right with the target
                    // straight above, direction (0,1) and right (1,0) give z = -1, so the rotation
                    // is +homingStrength degrees, counterclockwise toward the target.
                    rotateAmount = Vector3.Cross(direction, transform.right).z;
                    transform.Rotate(new Vector3(0, 0, -rotateAmount * (homingModifier.homingStrength)));
                }
                // Sidesteps along local down by half the turn. Example: rotateAmount -1 and
                // homingStrength 2 move 1 unit along local up.
                transform.Translate(Vector3.down * rotateAmount * homingModifier.homingStrength / 2);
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
                    Vector2 direction = homingModifier.closestEnemy.position - transform.position;
                    direction.Normalize();
                    rotateAmount = Vector3.Cross(direction, transform.right).z;
                    transform.Rotate(new Vector3(0, 0, -rotateAmount * (homingModifier.homingStrength)));
                }
                // For leftward shots the sidestep sign is flipped.
                transform.Translate(Vector3.down * -rotateAmount * homingModifier.homingStrength / 2);
                lastDistance = Vector3.Distance(homingModifier.closestEnemy.position, transform.position);
            }
        }

        // Forward travel is moveSpeedX units per second along the projectile's own right axis.
        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeedX);
    }

    private void DestroyProjectile()
    {
        // The hit effect prefab must carry a PlayerExplosiveDamager, since every branch below
        // reads it.
        GameObject clone = Instantiate(hitEffect, transform.position, Quaternion.identity);
        // Taken together these checks only ever set flags to true: the damager gets airShot
        // whenever this shot has airShot, and groundShot whenever this shot has groundShot.
        if (stats.statBoost.airShotBoost > 0 && airShot)
        {
            clone.GetComponent<PlayerExplosiveDamager>().airShot = true;
        }
        if (groundShot)
        {
            clone.GetComponent<PlayerExplosiveDamager>().groundShot = true;
        }
        clone.GetComponent<PlayerExplosiveDamager>().local = local;
        clone.GetComponent<PlayerExplosiveDamager>().stats = stats;
        if (airShot)
        {
            clone.GetComponent<PlayerExplosiveDamager>().airShot = true;
        }
        else if (groundShot)
        {
            clone.GetComponent<PlayerExplosiveDamager>().groundShot = true;
        }
        Destroy(gameObject);
    }
}
