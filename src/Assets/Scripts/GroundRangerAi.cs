/*
 * Controls a walking gunner that patrols between ledges. When the closest player is within sight
 * range, it aims its arm at that player and fires. Every instance derives the animator's moveDir
 * from the change in position, but walking, ledge turns, aiming and firing run only on the server.
 * A shot runs as the Shooting coroutine: it clears bulletLoaded, sends the shooting pose, sounds
 * and a local bullet to clients by RPC, then drops the pose and reloads after shootPause. The
 * shooting flag, which stops walking and picks the aim pose, changes only through
 * RpcShootingTrigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class GroundRangerAi : NetworkBehaviour
{
    public Enemy enemy;
    public Rigidbody2D rb;
    public Animator m_Anim;
    public Transform reverseCheckR;
    public Transform reverseCheckL;
    public Transform m_GroundCheck;
    private float oldPositionX;
    [HideInInspector] public bool m_Grounded;
    const float k_GroundedRadius = .2f;
    /// <summary>
    /// moveDir is the observed motion (-1, 0 or 1). direction is the walking direction that gets
    /// applied to the velocity.
    /// </summary>
    [HideInInspector] public int moveDir;
    public int direction;
    [SerializeField] LayerMask m_WhatIsGround;
    [SerializeField] public LayerMask m_WalkForwardBlocks;
    public int moveSpeed = 10;

    [Header("Arm")]
    public int rotationOffset;
    public FindClosest findClosest;
    public GameObject BulletPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;
    public int shootPause = 2;
    public float shootWindTime = 0.25f;
    public Transform sightLine;
    public float maxWindDist = 0.4f;
    public float putGunAwayTime = 1f;
    public Transform lArm;
    public float restingArmAngle = -102; //idle angle of 123 is no where near line of sight... min for in lign of sight is -21.92 max is -184.97

    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;
    /// <summary>
    /// Stays false until JustSpawned has waited shootPause seconds, so a fresh spawn cannot fire at
    /// once.
    /// </summary>
    private bool bulletLoaded;
    private bool shooting;
    public EnemyActivator enemyActivator;

    void Start()
    {
        shooting = false;
        direction = -1;
        m_Anim.SetInteger("Direction", -1);
        StartCoroutine("JustSpawned");
    }

    void FixedUpdate()
    {
        //anim for direction changes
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

        if (PublicCamera.instance != null && PublicCamera.instance.panning)
        {
            return;
        }

        if (!isServer)
        {
            return;
        }

        if(!enemyActivator.active)
        {
            return;
        }

        //if not dying move trigger 
        if (!enemy.dying)
        {
            //checkGround Collider
            m_Grounded = false;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject != gameObject)
                {
                    m_Grounded = true;
                }
            }

            //if not shooting then walk and turn around come up to ledge
            if (!shooting)
            {
                // Walking speed is direction times moveSpeed, for example -1 * 10 gives -10 in x;
                // vertical velocity is kept so gravity still applies.
                rb.velocity = new Vector2(direction * moveSpeed, rb.velocity.y);
            }
            else
            {
                rb.velocity = new Vector2(0, rb.velocity.y);
            }

            //right walkway edge turn around
            RaycastHit2D hitInfo = Physics2D.Raycast(reverseCheckR.position, Vector2.down, 2f, m_WalkForwardBlocks);
            if (!hitInfo.collider)
            {
                if (reverseCheckR.gameObject.activeSelf)
                {
                    direction = -1;
                    reverseCheckL.gameObject.SetActive(true);
                    reverseCheckR.gameObject.SetActive(false);
                }
            }

            //left walkway edge turn around
            RaycastHit2D hitInfo2 = Physics2D.Raycast(reverseCheckL.position, Vector2.down, 2f, m_WalkForwardBlocks);
            if (!hitInfo2.collider)
            {
                if (reverseCheckL.gameObject.activeSelf)
                {
                    direction = 1;
                    reverseCheckR.gameObject.SetActive(true);
                    reverseCheckL.gameObject.SetActive(false);
                }
            }

            //find closest player; if less than a certain distance then look at aiming arm towards it
            if (findClosest.closestPlayer != null)
            {
                // Distance is measured from sightLine, but the barrel angle is measured from
                // barrelStart, so the arm points from the gun itself.
                Vector3 distToClosestPlayer = findClosest.closestPlayer.transform.position - sightLine.position;
                float myDist = distToClosestPlayer.magnitude;

                Vector3 targetDir = (findClosest.closestPlayer.transform.position) - barrelStart.transform.position;
                targetDir.Normalize();
                // Gives degrees from -180 to 180, with 0 pointing right; a player straight above
                // the barrel gives 90.
                float barrelAngleZ = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;

                Vector3 movingLeftOrRight = (findClosest.closestPlayer.transform.position) - sightLine.position;
                movingLeftOrRight.Normalize();
                if (myDist <= findClosest.sightRange)
                {
                    //aim barrel
                    Aim(movingLeftOrRight, barrelAngleZ);
                    
                    //fire off if loaded
                    if (bulletLoaded)
	                {
                        Shoot();
	                }
                }
            }
        }
        else
        {
            //stop action up even if out of range
            rb.velocity = new Vector2(0, 0);
        }
    }

    /// <summary>
    /// Facing and arm pose follow the sign of x toward the player. If x is exactly 0, neither
    /// branch runs and the arm keeps its rotation.
    /// </summary>
    void Aim(Vector3 leftOrRight, float barrelAimZ)
    {
        //dir anim change
        if (leftOrRight.x > 0f)
        {
            m_Anim.SetInteger("Direction", 1);
        }
        if (leftOrRight.x < 0f)
        {
            m_Anim.SetInteger("Direction", -1);
        }

        //aim
        if (leftOrRight.x > 0f)
        {
            if (shooting)
            {
                // maxWindDist is the Lerp fraction, so each step covers that share of the
                // remaining turn. With 0.4, a 100 degree gap shrinks to 60, then 36, and so on.
                lArm.transform.rotation = Quaternion.Lerp(lArm.transform.rotation, Quaternion.Euler(0, 0, barrelAimZ + rotationOffset), maxWindDist);
            }
            else
            {
                lArm.transform.rotation = Quaternion.Lerp(lArm.transform.rotation, Quaternion.Euler(0, 0, restingArmAngle), maxWindDist);
            }
            
        }
        if (leftOrRight.x < 0f)
        {
            if (shooting)
            {
                // When facing left, the arm is turned 180 degrees about X, which reverses the
                // sense of Z, so the angle is negated to keep pointing at the player.
                lArm.transform.rotation = Quaternion.Lerp(lArm.transform.rotation, Quaternion.Euler(180, 0, -barrelAimZ + rotationOffset), maxWindDist);
            }
            else
            {
                lArm.transform.rotation = Quaternion.Lerp(lArm.transform.rotation, Quaternion.Euler(0, 180, restingArmAngle), maxWindDist);
            }
            
        }
    }

    void Shoot()
    {
        StartCoroutine("Shooting");
    }

    /// <summary>
    /// Code 0 plays the gun-ready sound and code 1 the shot sound; any other value plays nothing.
    /// </summary>
    [ClientRpc] void RpcSound(int i)
    {
        //ready sound
        if (i == 0)
        {
            Instantiate(gunRdy);
        }

        //shot sound
        if (i == 1)
        {
            Instantiate(shootSound);
        }
    }

    [ClientRpc] void RpcShot()
    {
        // Each client instantiates its own bullet rather than receiving a network-spawned one.
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);
        m_Anim.SetTrigger("Shoot");
    }

    [ClientRpc] void RpcShootingTrigger(bool shootingStatus)
    {
        //toggle shooting animation
        if (shootingStatus)
        {
            shooting = true;
            m_Anim.SetBool("Shooting", true);
        }
        else
        {
            shooting = false;
            m_Anim.SetBool("Shooting", false);
        }
    }

    /// <summary>
    /// With the defaults, the timing runs like this: at 0 s the ready sound plays and the pose is
    /// on; at 0.25 s the shot fires; at 1.25 s the pose is off; at 3.25 s the gun is loaded again.
    /// </summary>
    IEnumerator Shooting()
    {
        RpcSound(0);
        bulletLoaded = false;

        //shooting animation is a wind up then slam of the hand down may have to add that realtime
        RpcShootingTrigger(true);
        yield return new WaitForSeconds(shootWindTime);
        RpcSound(1);
        //instantiate bullet
        RpcShot();

        //cool down then resticking back into place and pause before shooting again
        yield return new WaitForSeconds(putGunAwayTime);
        RpcShootingTrigger(false);

        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    /// <summary>
    /// Draws the same 2-unit downward lines that the ledge raycasts use.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        //draw the right ledge check line downward
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(reverseCheckR.position, reverseCheckR.position - new Vector3(0, 2, 0));

        //draw the left ledge check line downward
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(reverseCheckL.position, reverseCheckL.position - new Vector3(0, 2, 0));
    }
}
