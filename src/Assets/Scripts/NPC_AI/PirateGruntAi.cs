/*
 * Runs a patrolling enemy whose decisions are made on the server, with clients receiving sounds,
 * projectiles and the shooting flag through client RPCs. Each fixed step the server walks the
 * grunt, turns it at ledges with two downward probes and aims the arm at the closest player from
 * findClosest. When that player is in sight and bulletLoaded is set, one of two attack coroutines
 * runs. Each coroutine clears bulletLoaded at once and restores it only after its cooldown, and
 * JustSpawned gives the first attack the same delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class PirateGruntAi : NetworkBehaviour
{
    public Enemy enemy;
    public Rigidbody2D rb;
    public Animator m_Anim;
    /// <summary>
    /// Only the probe whose GameObject is active is tested; when it finds no floor the grunt turns
    /// and the other probe becomes active.
    /// </summary>
    public Transform reverseCheckR;
    public Transform reverseCheckL;
    public int moveSpeed = 10;
    public float shootPause = 1.5f;
    public float shootWindTime = 0.25f;
    public float putGunAwayTime = 1f;
    public Transform m_GroundCheck;
    private float oldPositionX;
    [HideInInspector] public bool m_Grounded;
    const float k_GroundedRadius = .2f;
    [HideInInspector] public int moveDir;
    public int direction;
    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] public LayerMask m_WalkForwardBlocks;

    [Header("Arm")]
    public int rotationOffset;
    public FindClosest findClosest;
    public GameObject BulletPrefab;
    public GameObject SwordPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;
    public Transform sightLine;
    public Transform lArm;
    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;
    /// <summary>
    /// Cleared when an attack starts, and set again once its cooldown or JustSpawned ends.
    /// </summary>
    private bool bulletLoaded;
    /// <summary>
    /// While set, the grunt stands still and keeps aiming even beyond sight range.
    /// </summary>
    private bool shooting;
    public EnemyActivator enemyActivator;

    void Start()
    {
        shooting = false;
        direction = -1;
        m_Anim.SetInteger("Direction", -1);
        StartCoroutine("JustSpawned");
    }

    private void FixedUpdate()
    {
        // Runs before the server check, so every instance animates from the motion it observes; x
        // going from 4.0 to 3.8 gives -1.
        if (transform.position.x > oldPositionX)
        {
            moveDir = 1;
        }
        if (transform.position.x == oldPositionX)
        {
            moveDir = 0;
        }
        if (transform.position.x < oldPositionX)
        {
            moveDir = -1;
        }
        m_Anim.SetInteger("moveDir", moveDir);
        oldPositionX = transform.position.x;
        // The || binds last, so this returns while the camera pans or on any non-server instance.
        if(PublicCamera.instance != null && PublicCamera.instance.panning||!isServer)
        {
            return;
        }
        if (!enemyActivator.active)
        {
            return;
        }
        if (!enemy.dying)
            {
				m_Grounded = false;
                // The grunt is grounded when any ground-layer collider other than this object
                // overlaps the circle.
                Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
                for (int i = 0; i < colliders.Length; i++)
                {
                    if (colliders[i].gameObject != gameObject)
                        m_Grounded = true;
                }
				// Vertical velocity is kept so gravity still acts whether walking or stopped.
				if (!shooting && m_Grounded)
				{
					rb.velocity = new Vector2(direction * moveSpeed, rb.velocity.y);
				}
				else
				{
					rb.velocity = new Vector2(0, rb.velocity.y);
				}
                // No hit within 2 units below the right probe means no floor ahead, so the grunt
                // turns left.
                RaycastHit2D canWalkForward = Physics2D.Raycast(reverseCheckR.position, Vector2.down, 2f, m_WalkForwardBlocks);
                if (!canWalkForward.collider && reverseCheckR.gameObject.activeSelf)
                {
					direction = -1;
                    reverseCheckL.gameObject.SetActive(true);
                    reverseCheckR.gameObject.SetActive(false);
                }
                RaycastHit2D canWalkForward2 = Physics2D.Raycast(reverseCheckL.position, Vector2.down, 2f, m_WalkForwardBlocks);

                if (!canWalkForward2.collider && reverseCheckL.gameObject.activeSelf)
                {
					direction = 1;
                    reverseCheckR.gameObject.SetActive(true);
                    reverseCheckL.gameObject.SetActive(false);
                }

                if (findClosest.closestPlayer != null)
                {
                    Vector3 sightLineDiff = findClosest.closestPlayer.transform.position - sightLine.position;
                    float distance = sightLineDiff.magnitude;

                    // This local hides the direction field: it is the unit vector from barrel to
                    // player, so a player straight above gives 90 degrees.
                    var direction = findClosest.closestPlayer.transform.position - barrelStart.position;
                    direction.Normalize();
                    float barrelAimZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                    var LorR = findClosest.closestPlayer.transform.position - sightLine.position;
                    LorR.Normalize();
                    if ((distance <= findClosest.sightRange) || shooting)
                    {
                        Aim(LorR, barrelAimZ);
                        // The coroutine clears bulletLoaded before its first yield, so the next
                        // fixed step cannot start a second attack.
                        if (bulletLoaded)
                        {
                            Shoot();
                        }
                    }

                }
            }
            else
            {
                rb.velocity = new Vector2(0, 0);
            }
    }

    void Aim(Vector3 leftOrRight, float barrelAimZ)
    {
        if(leftOrRight.x > 0)
        {
            m_Anim.SetInteger("Direction", 1);
        }
        if (leftOrRight.x < 0)
        {
            m_Anim.SetInteger("Direction", -1);
        }
        if (leftOrRight.x > 0)
        {
            lArm.transform.rotation = Quaternion.Euler(0, 0, barrelAimZ + rotationOffset);
        }
        if (leftOrRight.x < 0)
        {
            // Flipping about X and negating the angle mirrors the arm, so a player directly left
            // (180 degrees) gives a z of -180 plus the offset.
            lArm.transform.rotation = Quaternion.Euler(180, 0, (-barrelAimZ) + rotationOffset);
        }
    }

    void Shoot()
    {
        if (Random.Range(0, 2) == 0) // 0 or 1
        {
            StartCoroutine("Shooting");
        }
        else
        {
            StartCoroutine("ThrowSword");
        }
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
    void RpcShot()
    {
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);
        m_Anim.SetTrigger("Shoot");
        m_Anim.SetBool("Shooting", false);
    }

    [ClientRpc]
    void RpcThrow()
    {
        Instantiate(SwordPrefab, barrelEnd.position, barrelEnd.transform.rotation);
    }

    [ClientRpc]
    void RpcShootingTrigger(bool shootingStatus)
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
    /// With the default field values the gun fires 0.25 s after the ready sound, the grunt resumes
    /// walking 1.5 s later, and the next attack can start at 3.25 s.
    /// </summary>
    IEnumerator Shooting()
    {
        RpcSound(0);
        bulletLoaded = false;
        RpcShootingTrigger(true);
        m_Anim.SetBool("Shooting", true);
        yield return new WaitForSeconds(shootWindTime);
        RpcSound(1);
        RpcShot();
        yield return new WaitForSeconds(putGunAwayTime + 0.5f);
        RpcShootingTrigger(false);
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    /// <summary>
    /// With the defaults the sword leaves at about 0.33 s, movement resumes at about 0.42 s and the
    /// next attack can start at about 1.92 s.
    /// </summary>
    IEnumerator ThrowSword()
    {
        bulletLoaded = false;
        RpcShootingTrigger(true);
        m_Anim.SetTrigger("ThrowSword");
        yield return new WaitForSeconds(shootWindTime);
        yield return new WaitForSeconds(0.0833f);
        RpcThrow();
        yield return new WaitForSeconds(0.0833f);
        RpcShootingTrigger(false);
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // Matches the 2-unit rays cast by the edge check.
        Gizmos.DrawLine(reverseCheckR.position, reverseCheckR.position - new Vector3(0f, 2f, 0f));
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(reverseCheckL.position, reverseCheckL.position - new Vector3(0f, 2f, 0f));
    }
}
