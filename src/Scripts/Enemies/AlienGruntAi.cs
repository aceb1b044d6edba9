/*
 * Drives a ground enemy that patrols, turns back at ledges and fires an electric blast at the
 * nearest player in range. FixedUpdate first derives moveDir from the change in x on every
 * instance. Then, only on the server while the camera isn't panning and the activator is on, it
 * checks ground, sets velocity, reverses at edges, and aims or starts Shooting. Shooting runs the
 * attack in timed stages, sending sounds, the arm-up flag and the blast to clients by ClientRpc;
 * in its last stage stopAiming locks the arm so the blast follows the final aim.
 */
using Mirror;
using System.Collections;
using UnityEngine;

public class AlienGruntAi : NetworkBehaviour
{
    public EnemyActivator enemyActivator;

    public Enemy enemy;
    public Rigidbody2D rb;
    public Animator m_Anim;

    public int moveSpeed = 10;

    /// <summary>
    /// Ray origins for ledge checks; only the active one can reverse the walk, and reversing swaps
    /// which is active.
    /// </summary>
    public Transform reverseCheckR;
    public Transform reverseCheckL;

    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] public LayerMask m_WalkForwardBlocks;
    public Transform m_GroundCheck;

    const float k_GroundedRadius = 0.2f;

    float oldPositionX;
    [HideInInspector] public bool m_Grounded;
    [HideInInspector] public int moveDir = 0;

    public int direction;

    /// <summary>
    /// When false, x velocity stays 0 and any observed movement clears moveDir and direction.
    /// </summary>
    public bool mobile = true;

    [Header("Arm")]
    public int rotationOffset;
    public FindClosest findClosest;
    public Transform barrelStart;
    public Transform barrelEnd;
    public Transform sightLine;
    public Transform lArm;
    public ParticleSystem electricity;
    public ParticleSystem electricCircle;
    public ParticleSystem electricLine;

    public GameObject electricBlastPrefab;

    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;

    bool bulletLoaded;
    /// <summary>
    /// Set during the final wind-up so Aim returns without changing facing or arm.
    /// </summary>
    bool stopAiming;
    bool shooting;

    public int shootPause = 2;

    public float gunUpAnimTime = 0.5f;  // so guns not let lose until proper time
    public float shootWindTime = 0.25f; // time between yell and actually launching the projectile
    public float putGunAwayTime = 1f;   // buffer so gun doesn't immediately dissappear
    public float restingArmAngle = -102f; //arm angle when pointing down

    void Start()
    {
        shooting = false;
        direction = -1;
        m_Anim.SetInteger("Direction", -1);

        StartCoroutine("JustSpawned");
    }

    void FixedUpdate()
    {
        // moveDir is -1, 0 or 1 from observed position change, not velocity; it runs before the
        // gates below so every instance updates the animator.
        if (transform.position.x > oldPositionX)
        {
            moveDir = 1;
        }
        else if (transform.position.x == oldPositionX)
        {
            moveDir = 0;
        }
        else if (transform.position.x < oldPositionX)
        {
            moveDir = -1;
        }

        // The ledge checks can set direction to ±1 again afterwards.
        if (!mobile && moveDir != 0 && direction != 0)
        {
            moveDir = 0;
            direction = 0;
        }

        m_Anim.SetInteger("moveDir", moveDir);
        oldPositionX = transform.position.x;

        if (PublicCamera.instance != null && PublicCamera.instance.panning)
        {
            return;
        }

        if (!isServer)
        {
            return;
        }

        if (!enemyActivator.active)
        {
            return;
        }

        if (!enemy.dying)
        {
            // Grounded if any collider on the ground layers within k_GroundedRadius belongs to
            // another object.
            m_Grounded = false;

            Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject != gameObject)
                {
                    m_Grounded = true;
                }
            }

            if (mobile == true && !shooting)
            {
                // direction is set to -1, 0 or 1 here, so with moveSpeed 10 and direction -1 the x
                // velocity is -10; y velocity is kept.
                rb.velocity = new Vector2(direction * moveSpeed, rb.velocity.y);
            }
            else
            {
                rb.velocity = new Vector2(0, rb.velocity.y);
            }

            // A missed ray has a null collider, which compares false: no floor within 2 units
            // below means an edge. After turning left only the left check stays active to find the
            // next edge.
            RaycastHit2D hit1 = Physics2D.Raycast(reverseCheckR.position, Vector2.down, 2f, m_WalkForwardBlocks);
            if (hit1.collider == false && reverseCheckR.gameObject.activeSelf == true)
            {
                direction = -1;
                reverseCheckL.gameObject.SetActive(true);
                reverseCheckR.gameObject.SetActive(false);
            }

            RaycastHit2D hit2 = Physics2D.Raycast(reverseCheckL.position, Vector2.down, 2f, m_WalkForwardBlocks);
            if (hit2.collider == false && reverseCheckL.gameObject.activeSelf == true)
            {
                direction = 1;
                reverseCheckR.gameObject.SetActive(true);
                reverseCheckL.gameObject.SetActive(false);
            }

            if (findClosest.closestPlayer != null)
            {
                Vector3 distance = (findClosest.closestPlayer.transform.position) - sightLine.position;
                float actualRadius = distance.magnitude;

                Vector3 pointToLook = (findClosest.closestPlayer.transform.position) - barrelStart.position;
                pointToLook.Normalize();

                // A player level to the right gives 0 degrees, level to the left 180.
                float barrelAimZ = Mathf.Atan2(pointToLook.y, pointToLook.x) * Mathf.Rad2Deg;

                Vector3 leftOrRight = findClosest.closestPlayer.transform.position - sightLine.position;
                leftOrRight.Normalize();

                if (actualRadius <= findClosest.sightRange || shooting)
                {
                    Aim(leftOrRight, barrelAimZ, true);
                    if (bulletLoaded == true)
                    {
                        Shoot();
                    }
                }
                else
                {
                    Aim(leftOrRight, barrelAimZ, false);
                }
            }
            else
            {
                // With no target, facing follows the walk, and the zero vector makes Aim only
                // reset the arm to rest.
                if (moveDir > 0)
                {
                    m_Anim.SetInteger("Direction", 1);
                }

                if (moveDir < 0)
                {
                    m_Anim.SetInteger("Direction", -1);
                }

                Aim(new Vector2(0f, 0f), 0f, false);
            }
        }
        else
        {
            rb.velocity = new Vector2(0f, 0f);
        }
    }

    void Aim(Vector3 leftOrRight, float barrelAimZ, bool aiming)
    {
        // During the lock neither facing nor arm moves, even from the no-target branch.
        if (stopAiming)
        {
            return;
        }

        if (leftOrRight.x > 0)
        {
            m_Anim.SetInteger("Direction", 1);
        }

        if (leftOrRight.x < 0)
        {
            m_Anim.SetInteger("Direction", -1);
        }

        // Raised arm points at barrelAimZ + rotationOffset, negated under the 180 x-flip when
        // facing left. Otherwise restingArmAngle, mirrored by a 180 y-rotation: the default -102
        // becomes z 102 facing left.
        if (aiming)
        {
            if (leftOrRight.x > 0)
            {
                if (shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0f, 0f, barrelAimZ + rotationOffset);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(0f, 0f, restingArmAngle);
                }
            }

            if (leftOrRight.x < 0)
            {
                if (shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(180, 0f, -barrelAimZ + rotationOffset);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(0f, 180f, -restingArmAngle);
                }
            }
        }
        else
        {
            // The resting pose follows the animator's current Direction and is skipped while the
            // arm is raised.
            if (m_Anim.GetInteger("Direction") == 1)
            {
                if (!shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0f, 0f, restingArmAngle);
                }
            }
            if (m_Anim.GetInteger("Direction") == -1)
            {
                if (!shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 180f, -restingArmAngle);
                }
            }
        }
    }

    void Shoot()
    {
        StartCoroutine("Shooting");
    }

    [ClientRpc]
    void RpcSound(int i)
    {
        // Any value other than 0 or 1 plays nothing.
        switch (i)
        {
            case 0:
                Instantiate(gunRdy);
                break;
            case 1:
                Instantiate(shootSound);
                break;
        }
    }

    [ClientRpc]
    void RpcShot()
    {
        // Creates the bullet locally
        Instantiate(electricBlastPrefab, barrelEnd.position, barrelEnd.transform.rotation);

        m_Anim.SetTrigger("Shoot");
    }

    [ClientRpc]
    void RpcShootingTrigger(bool shootingStatus)
    {
        if (shootingStatus == true)
        {
            shooting = true;
            m_Anim.SetBool("ArmUp", true);
        }

        if (shootingStatus == false)
        {
            shooting = false;
            m_Anim.SetBool("ArmUp", false);
        }
    }

    /// <summary>
    /// Defaults: 0.5 s arm up, 0.25 s locked wind-up, blast, 1 s until the arm drops and aiming
    /// resumes, then 2 s to reload, 3.75 s per cycle.
    /// </summary>
    IEnumerator Shooting()
    {
        RpcSound(0);

        // Cleared before the first yield so FixedUpdate can't start a second coroutine meanwhile.
        bulletLoaded = false;

        electricity.Play();
        electricCircle.Play();
        RpcShootingTrigger(true);

        yield return new WaitForSeconds(gunUpAnimTime);

        electricLine.Play();

        // Arm and facing freeze from here for shootWindTime, so the blast leaves along the last
        // aim.
        stopAiming = true;

        yield return new WaitForSeconds(shootWindTime);

        RpcSound(1);

        electricity.Stop();
        electricCircle.Stop();
        electricLine.Stop();
        RpcShot();

        yield return new WaitForSeconds(putGunAwayTime);

        RpcShootingTrigger(false);

        stopAiming = false;

        yield return new WaitForSeconds(shootPause);

        bulletLoaded = true;
    }

    IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);

        bulletLoaded = true;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // Shows the 2-unit ledge rays in the editor, matching the raycast length in FixedUpdate.
        Gizmos.DrawLine(reverseCheckR.position, reverseCheckR.position - new Vector3(0f, 2f, 0f));

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(reverseCheckL.position, reverseCheckL.position - new Vector3(0f, 2f, 0f));
    }
}
