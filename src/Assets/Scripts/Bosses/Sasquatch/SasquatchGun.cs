/*
 * Drives a networked walking boss that paces between ledges and fires bursts at the nearest
 * player, using Mirror. FixedUpdate runs on every instance to turn the observed x movement into
 * the moveDir animator value. After that, only the server continues, and only while the camera is
 * not panning and the enemy activator is active: it checks ground, turns at ledges, sets velocity
 * and decides whether to aim and shoot. Aiming, sounds, bullet spawns and the shooting flag reach
 * clients through ClientRpc calls. Bursts are gated by bulletLoaded, which JustSpawned and the
 * Shooting coroutine set.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SasquatchGun : NetworkBehaviour
{
    [SerializeField]
    public Objects objects;
    /// <summary>
    /// X position from the previous physics step; comparing the current x against it gives the sign
    /// of this step's movement.
    /// </summary>
    private float oldPositionX;

    [HideInInspector] public bool m_Grounded;
    const float k_GroundedRadius = .2f;    // Radius of the overlap circle to determine if grounded
    [HideInInspector] public int moveDir;
    /// <summary>
    /// Walking sign used for the server's velocity: starts at -1 in Start and is flipped only when
    /// an edge probe finds no floor.
    /// </summary>
    [HideInInspector] public int direction;
    [SerializeField] LayerMask m_WhatIsGround;                         // A mask determining what is ground to the character
    /// <summary>
    /// Layers that count as floor for the two downward edge probes; a probe that misses them means
    /// a ledge ahead.
    /// </summary>
    [SerializeField] LayerMask m_WalkForwardBlocks;

    [Header("Arm")]
    public int rotationOffset;
    public FindClosest findClosest;
    public int moveSpeed = 10;
    public GameObject BulletPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;
    public Transform lArm;
    public Transform sightLine;

    public int shotsPerBurst = 3;
    public float pauseBetweenShot = 0.5f;
    public int shootPause = 2;
    public float shootWindTime = 0.25f;
    public float putGunAwayTime = 1f;
    public float restingArmAngle = -102f;

    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;

    /// <summary>
    /// Server-side gate for starting a burst: set true after the spawn delay and after each burst's
    /// cool-down, and cleared as soon as a burst starts.
    /// </summary>
    private bool bulletLoaded;
    /// <summary>
    /// Written only in RpcShootingTrigger; while true the boss stops walking, keeps aiming even out
    /// of sight range, and RpcAim points the arm at the target.
    /// </summary>
    private bool shooting;
    public EnemyActivator enemyActivator;

    void Start()
    {
        shooting = false;
        direction = -1;

        StartCoroutine("JustSpawned");
    }
    void FixedUpdate()
    {
        // moveDir comes from position change rather than from direction, so any instance whose
        // transform moves drives the same animation; an unchanged x gives 0.
        if (transform.position.x > oldPositionX)
        {
            if (moveDir != 1)
            {
                moveDir = 1;
            }
        }
        else if (transform.position.x == oldPositionX)
        {
            if (moveDir != 0)
            {
                moveDir = 0;
            }
        }
        else if (transform.position.x < oldPositionX)
        {
            if (moveDir != -1)
            {
                moveDir = -1;
            }
        }
        objects.m_Anim.SetInteger("moveDir", moveDir);
        oldPositionX = transform.position.x;

        // These returns come after the animator update, so the walk animation keeps following
        // movement while the AI is paused or running on a client.
        if (PublicCamera.instance != null && PublicCamera.instance.panning) return;
        if (!isServer) return;
        if (!enemyActivator.active) return;

        if (!objects.enemy.dying)
        {
            m_Grounded = false;

            // The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
            // This can be done using layers instead but Sample Assets will not overwrite your project settings.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
            // Any ground collider other than this object's own, within 0.2 units of the ground
            // check, counts as grounded.
            foreach (Collider2D col in colliders)
            {
                if (col.gameObject != gameObject)
                    m_Grounded = true;
            }

            // Only the active checker acts. When the right probe finds no floor within 2 units, it
            // turns the boss left and hands over to the left probe, and the left probe does the
            // reverse.
            RaycastHit2D hit3 = Physics2D.Raycast(objects.rGChecker.position, Vector2.down, 2f, m_WalkForwardBlocks);
            if (!hit3.collider && objects.rGChecker.gameObject.activeSelf)
            {
                direction = -1;
                objects.lGChecker.gameObject.SetActive(true);
                objects.rGChecker.gameObject.SetActive(false);
            }

            RaycastHit2D hit4 = Physics2D.Raycast(objects.lGChecker.position, Vector2.down, 2f, m_WalkForwardBlocks);
            if (!hit4.collider && objects.lGChecker.gameObject.activeSelf)
            {
                direction = 1;
                objects.rGChecker.gameObject.SetActive(true);
                objects.lGChecker.gameObject.SetActive(false);
            }

            // Walking stops while airborne or mid-burst; vertical velocity is kept so gravity
            // still acts.
            if (m_Grounded && !shooting)
            {
                objects.rb.velocity = new Vector2(direction * moveSpeed, objects.rb.velocity.y);
            }
            else
            {
                objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
            }

            if (findClosest.closestPlayer != null)
            {
                Vector3 sightShootDirection = findClosest.closestPlayer.transform.position - sightLine.position;
                float sightShootDirectionMagnitude = sightShootDirection.magnitude;

                Vector3 barrelShootDirection = findClosest.closestPlayer.transform.position - barrelStart.position;
                barrelShootDirection.Normalize();
                float barrelAimZ = Mathf.Atan2(barrelShootDirection.y, barrelShootDirection.x) * Mathf.Rad2Deg;

                Vector3 leftOrRight = findClosest.closestPlayer.transform.position - sightLine.position;
                leftOrRight.Normalize();

                // The shooting term keeps the arm tracking through a whole burst even after the
                // player leaves sightRange.
                if (sightShootDirectionMagnitude <= findClosest.sightRange || shooting)
                {
                    RpcAim(leftOrRight, barrelAimZ, true);

                    // Shooting clears bulletLoaded before its first wait, so this check starts
                    // only one coroutine per cycle.
                    if (bulletLoaded)
                    {
                        Shoot();
                    }
                }
                else
                {
                    RpcAim(leftOrRight, barrelAimZ, false);
                }
            }
            else
            {
                // A zero vector leaves FacingLeft unchanged in RpcAim and, with aiming false,
                // lowers the arm on the current side.
                RpcAim(new Vector2(0, 0), 0, false);
            }
        }
        else
        {
            objects.rb.velocity = new Vector2(0, 0);
        }

        Debug.DrawRay(objects.rGChecker.position, Vector2.down * 2, Color.red);
        Debug.DrawRay(objects.lGChecker.position, Vector2.down * 2, Color.red);
    }
    private void Shoot()
    {
        StartCoroutine("Shooting");
    }

    [ClientRpc]
    void RpcSound(int i)
    {
        if (i == 0)
        {
            Instantiate(gunRdy);
        }
        if (i == 1)
        {
            Instantiate(shootSound);
        }
    }

    [ClientRpc]
    private void RpcShot()
    {
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);
        objects.m_Anim.SetTrigger("Shoot");
    }

    [ClientRpc]
    private void RpcShootingTrigger(bool shootingStatus)
    {
        if (shootingStatus)
        {
            shooting = true;
        }
        else
        {
            shooting = false;
        }
    }

    /// <summary>
    /// Burst cycle with the default values: gun-ready sound, a 0.25 s wind-up, three shots 0.5 s
    /// apart (1 s), 1 s to lower the gun, then 2 s before bulletLoaded is true again. A new burst
    /// can therefore start at most every 4.25 s.
    /// </summary>
    IEnumerator Shooting()
    {
        RpcSound(0);
        bulletLoaded = false;
        RpcShootingTrigger(true);
        yield return new WaitForSeconds(shootWindTime);
        for (int i = 0; i < shotsPerBurst; i++)
        {
            RpcSound(1);
            RpcShot();
            if (i != shotsPerBurst - 1)
            {
                yield return new WaitForSeconds(pauseBetweenShot);
            }
        }
        yield return new WaitForSeconds(putGunAwayTime);
        RpcShootingTrigger(false);
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    [System.Serializable]
    public class Objects
    {
        public Enemy enemy;
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;                           // A position marking where to check if the player is grounded.
        public Transform rGChecker;
        public Transform lGChecker;
    }

    /// <summary>
    /// Makes a fresh spawn wait shootPause seconds before its first burst can start.
    /// </summary>
    IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    /// <summary>
    /// Runs on clients for each server physics step. It sets facing from the sign of leftOrRight.x,
    /// then places the arm either on barrelAimZ while shooting or at the resting angle.
    /// </summary>
    [ClientRpc]
    private void RpcAim(Vector3 leftOrRight, float barrelAimZ, bool aiming)
    {
        if (leftOrRight.x > 0)
        {
            objects.m_Anim.SetBool("FacingLeft", false);
        }
        // An x of exactly 0 matches neither branch, so the previous facing is kept.
        if (leftOrRight.x < 0)
        {
            objects.m_Anim.SetBool("FacingLeft", true);
        }

        if (aiming)
        {
            if (leftOrRight.x > 0)
            {
                if (shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 0, barrelAimZ + rotationOffset);
                }
                else
                {
                    // With restingArmAngle at -102, the lowered arm sits at -82 degrees when
                    // facing right.
                    lArm.transform.rotation = Quaternion.Euler(0, 0, restingArmAngle + 20);
                }
            }
            if (leftOrRight.x < 0)
            {
                if (shooting)
                {
                    // Facing left, the 180-degree X turn mirrors the arm, so the aim and resting
                    // angles are negated; the resting arm then uses 102 degrees.
                    lArm.transform.rotation = Quaternion.Euler(180, 0, -barrelAimZ + rotationOffset);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(180, 0, -restingArmAngle);
                }
            }
        }
        else
        {
            // When not aiming, the stored FacingLeft picks the side, and an arm that is mid-burst
            // is left where it is.
            if (!objects.m_Anim.GetBool("FacingLeft"))
            {
                if (!shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 0, restingArmAngle + 20);
                }
            }
            else
            {
                if (!shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(180, 0, -restingArmAngle);
                }
            }
        }
    }
}
