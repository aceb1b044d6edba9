/*
 * Runs a walking enemy that patrols ground, turns back at ledges and fires a three-bullet spread
 * at the closest player. FixedUpdate runs on every instance to derive move direction, airborne
 * state and horizontal speed for the animator. Only the server, and only while the activator is
 * active and the enemy is not dying, goes on to set velocity, turn at ledges, aim the arm and
 * start the Shooting coroutine. That coroutine steps through wind-up, firing, lowering the gun and
 * reloading, and sends each visible step to clients through a ClientRpc. The shooting flag is set
 * only inside RpcShootingTrigger, and bulletLoaded keeps a second shot from starting while one is
 * in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class BigShotgunner : NetworkBehaviour
{
    [SerializeField]
    public Objects objects;
    public int moveSpeed = 10;

    /// <summary>
    /// Seconds to wait after the gun is lowered before the next shot, and also the delay after
    /// spawning before the first shot.
    /// </summary>
    public int shootPause=2;
    /// <summary>
    /// Seconds between raising the gun with the ready sound and releasing the bullets.
    /// </summary>
    public float shootWindTime = .25f;
    public float putGunAwayTime = 1f;

    float oldPositionX;
    [HideInInspector]
    public bool m_Grounded;            // Whether or not the enemy is grounded
    const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded
    [HideInInspector]
    public int moveDir = 0;
    [HideInInspector]
    public int direction;
    bool inAir;

    [System.Serializable]
    public class Objects
    {
        public Enemy enemy;
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;
        public ParticleSystem landingDust;
        public ParticleSystem dustJump;
        public ParticleSystem dustG;
        /// <summary>
        /// Exactly one of the two ledge checkers is kept active, and that one marks the side the
        /// enemy is walking toward.
        /// </summary>
        public Transform rGChecker;
        public Transform lGChecker;
    }

    [SerializeField]
    private LayerMask m_WhatIsGround;                  // A mask determining what is ground to the character
    [SerializeField]
    private LayerMask m_WalkForwardBlocks;

    /// <summary>
    /// Position change per physics tick, not rigidbody velocity, so it also picks up movement that
    /// comes from outside the rigidbody.
    /// </summary>
    float xSpeed;
    float oldX;

    [Header("Arm")]
    public int rotationOffset;
    
    public FindClosest findClosest;
    public GameObject BulletPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;
    public Transform sightLine;
    public Transform lArm;
    public float restingArmAngle = -102;

    /// <summary>
    /// Degrees by which each outer bullet of the spread is turned away from the centre bullet.
    /// </summary>
    public float sideAngle=0;
    bool shooting;
    float barrelAimZ;
    [Header("Sounds")]
    public GameObject shootSound, gunRdy;
    bool bulletLoaded;
    public EnemyActivator enemyActivator;
    void Start()
    {
        shooting = false;
        direction = -1;
        StartCoroutine("JustSpawned");
    }
    void FixedUpdate()
    {
        // Example: X going from 3.0 to 3.2 sets moveDir to 1, and an unchanged X sets it to 0.
        if (transform.position.x > oldPositionX && moveDir != 1)
        {
            moveDir = 1;
        }
        if (transform.position.x == oldPositionX && moveDir != 0)
        {
            moveDir = 0;
        }
        if (transform.position.x < oldPositionX && moveDir != -1)
        {
            moveDir = -1;
        }
        objects.m_Anim.SetInteger("moveDir", moveDir);
        oldPositionX = transform.position.x;



        // Reset on every tick, then set again if any ground-layer collider other than this object
        // lies in the check circle.
        m_Grounded = false;
        objects.m_Anim.SetFloat("AirSpeed", objects.rb.velocity.y);
        Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
            {
                m_Grounded = true;
            }
        }
        objects.m_Anim.SetBool("Ground", m_Grounded);
        xSpeed = transform.position.x-oldX;
        objects.m_Anim.SetFloat("xSpeed", xSpeed);
        oldX = transform.position.x;

        // While the camera pans, the AI logic below is skipped and velocity is left unchanged, so
        // the rigidbody keeps its last velocity.
        if (PublicCamera.instance != null)
        {
            if (PublicCamera.instance.panning)
            {
                return;
            }
        }

        // Clients stop here after updating animation, so movement, turning and firing are decided
        // only on the server.
        if (!isServer)
        {
            return;
        }
        if (enemyActivator.active == false)
        {
            return;
        }
        if (objects.enemy.dying == false)
        {


            // Casts a 2-unit ray down from the right checker. A miss while that checker is active
            // means there is no ground ahead, so the enemy turns left and the left checker takes
            // over. A missing floor under the inactive checker never flips the direction back.
            RaycastHit2D rBChecker = Physics2D.Raycast(objects.rGChecker.position, Vector2.down,
                2f, m_WalkForwardBlocks);
            if (rBChecker.collider == null)
            {
                if (objects.rGChecker.gameObject.activeSelf == true)
                {
                    direction = -1;
                    objects.lGChecker.gameObject.SetActive(true);
                    objects.rGChecker.gameObject.SetActive(false);
                }

            }
            RaycastHit2D lBChecker = Physics2D.Raycast(objects.lGChecker.position, Vector2.down,
                2f, m_WalkForwardBlocks);
            if (lBChecker.collider == null)
            {
                if (objects.lGChecker.gameObject.activeSelf == true)
                {
                    direction = 1;
                    objects.rGChecker.gameObject.SetActive(true);
                    objects.lGChecker.gameObject.SetActive(false);
                }

            }

            // inAir latches on the first airborne tick, and the first grounded tick with vertical
            // speed below 0.1 plays the landing dust once.
            if (m_Grounded && inAir && objects.rb.velocity.y < .1)
            {
                LandingDust();
                inAir = false;
            }
            if (!m_Grounded)
            {
                inAir = true;
            }
            // Horizontal speed is applied only while grounded and not shooting, and Y velocity is
            // always kept so gravity still acts.
            if (m_Grounded)
            {
                if (shooting == false)
                {
                    objects.rb.velocity = new Vector2(direction * moveSpeed, objects.rb.velocity.y);
                }
                else
                {
                    objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
                }
            }
            else
            {
                objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
            }
            if (findClosest.closestPlayer !=null) 
            {
                // Distance to the player is measured from sightLine, while the aim angle comes
                // from barrelStart. Example: a player offset (3, 3) from the barrel gives atan2 =
                // 45°.
                Vector3 pointToLookOrHide = findClosest.closestPlayer.transform.position - sightLine.position;
                float distanceToPlayer = pointToLookOrHide.magnitude;

                Vector3 pointToLook = findClosest.closestPlayer.transform.position - barrelStart.position;
                pointToLook.Normalize();
                barrelAimZ = Mathf.Atan2(pointToLook.y, pointToLook.x) * Mathf.Rad2Deg;

                Vector3 leftOrRight = findClosest.closestPlayer.transform.position - sightLine.position;
                leftOrRight.Normalize();
                // Checking shooting keeps the arm tracking a player who leaves sight range
                // mid-shot until the gun is lowered.
                if (distanceToPlayer <= findClosest.sightRange || shooting == true)
                {
                    Aim(leftOrRight, barrelAimZ, true);
                    if (bulletLoaded == true)
                    {
                        // Shooting clears bulletLoaded before its first yield, so the next tick
                        // cannot start a second coroutine.
                        Shoot();
                    }
                } else
                {
                    Aim(leftOrRight, barrelAimZ, false);
                }
            }  
            else
            {
                //Aim arm for gun
                Aim(new Vector2(0, 0), 0, false);
            }


        }
        else {
            // A dying enemy is stopped on both axes.
            objects.rb.velocity = new Vector2(0, 0);
        }



        Debug.DrawRay(objects.rGChecker.position, Vector2.down * 2,
        Color.red);
        Debug.DrawRay(objects.lGChecker.position, Vector2.down * 2,
        Color.red);
    }
    /// <summary>
    /// Sets FacingLeft from the sign of x, and an x of 0 leaves it unchanged. Facing left, the arm
    /// is flipped 180° about X and the angle is negated so the mirrored sprite points the same way.
    /// Example: a target up and to the left at 135° gives z = -135 + rotationOffset. With no shot
    /// in progress, the arm rests at restingArmAngle + 20 (-82 by default) facing right, or at 102
    /// flipped facing left.
    /// </summary>
    void Aim(Vector3 leftOrRight, float barrelAimZ, bool aiming)
    {

        if (leftOrRight.x > 0)
        {
            objects.m_Anim.SetBool("FacingLeft", false);
        }
        if (leftOrRight.x < 0)
        {
            objects.m_Anim.SetBool("FacingLeft", true);
        }
        if (aiming == true)
        {
            if (leftOrRight.x > 0)
            {
                if (shooting == true)
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 0, barrelAimZ + rotationOffset);
                }
                else
                {
                        lArm.transform.rotation = Quaternion.Euler(0, 0, restingArmAngle +20);
                }
            }
            if (leftOrRight.x < 0)
            {
                if (shooting == true)
                {
                    lArm.transform.rotation = Quaternion.Euler(180, 0, -barrelAimZ + rotationOffset);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(180, 0, -restingArmAngle);
                }
            }
        } else
        {
            // When not aiming, the side comes from the FacingLeft value already stored in the
            // animator.
            if (objects.m_Anim.GetBool("FacingLeft") == false)
            {
                if (shooting != true)
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 0, restingArmAngle + 20);
                }
            } else
            {
                if (shooting != true)
                {
                    lArm.transform.rotation = Quaternion.Euler(180, 0, -restingArmAngle);
                }
            }
        }
    }
    private void Shoot()
    {
        StartCoroutine("Shooting");
    }
    
    /// <summary>
    /// A value of 0 plays the ready sound and 1 plays the shot sound. Each sound is spawned as a
    /// new object at its prefab's own position.
    /// </summary>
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
        // Spawns three bullets at the barrel end on each client: one straight, one turned
        // +sideAngle and one turned -sideAngle.
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation).transform.Rotate(0, 0, sideAngle);
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation).transform.Rotate(0, 0, -sideAngle);
        objects.m_Anim.SetTrigger("Shoot");
    }
    [ClientRpc]
    void RpcShootingTrigger(bool shootingStatus)
    {
        if (shootingStatus)
        {
            shooting = true;
            return;
        }
        shooting = false;
    }
    /// <summary>
    /// With the default values: at 0 s the ready sound plays and the gun is raised, at 0.25 s the
    /// bullets are fired, at 1.25 s the gun is lowered and at 3.25 s it is loaded again.
    /// </summary>
    IEnumerator Shooting()
    {
        RpcSound(0);
        bulletLoaded = false; //Make the barrel countdown before the nect shot can be fired
        RpcShootingTrigger(true); //Flag shooting on clients so the gun is raised

        yield return new WaitForSeconds(shootWindTime);
        RpcSound(1);
        RpcShot();

        yield return new WaitForSeconds(putGunAwayTime); //Wait until a split second after arc of enemy shooting
        RpcShootingTrigger(false); //Clear the shooting flag on clients so the gun is lowered

        yield return new WaitForSeconds(shootPause); //Wait until the gun can be fired again
        bulletLoaded = true;//Allow shooting again
    }
    IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;//Allow shooting again
    }
    public void LandingDust()
    {
        objects.landingDust.Play();
    }
    public void DustJump()
    {
        objects.dustJump.Play();
    }
    public void WalkingDust()
    {
    }
}
