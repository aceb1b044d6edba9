/*
 * Drives a bubble-riding alien enemy, with movement and shooting run only on the server. While its
 * shell holds, it bounces around inside four edge probes with random speeds. Once the shell is
 * gone, it drops under gravity. Each physics step it also faces the closest player and, when in
 * range and loaded, runs a timed shot coroutine. That coroutine calls client RPCs so every client
 * plays the sounds and spawns its own bullet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.Events;

public class BubbleAlienAi : NetworkBehaviour
{
    
    public EnemyActivator enemyActivator;
    public Enemy enemy;
    public Rigidbody2D rb;
    public Animator m_Anim;

    [SerializeField]
    private SpriteRenderer headSprite;

    [SerializeField]
    private SpriteRenderer lArmSprite;

    [SerializeField]
    private SpriteRenderer rArmSprite;

    public int maxSpeed = 10;
    public int minSpeed = 5;

    [SerializeField]
    private Transform rightBound;

    [SerializeField]
    private Transform leftBound;

    [SerializeField]
    private Transform upBound;

    [SerializeField]
    private Transform downBound;

    [SerializeField]
    private GameObject headHitbox;

    [SerializeField]
    private float k_GroundedRadius = 0.35f;

    [SerializeField]
    private LayerMask m_WhatToBounce;

    /// <summary>
    /// Facing sign used by the animator: -1 for left, 1 for right.
    /// </summary>
    public int direction;

    private float xMove;
    private float yMove;

    public int bubblePopGravity = 3;

    /// <summary>
    /// Set once the shell is lost, so the switch to falling is done only once.
    /// </summary>
    private bool bubblePopped;

    public int shootPause = 2;
    /// <summary>
    /// Cleared for the whole shot cycle, which stops a new Shooting coroutine from starting every
    /// step.
    /// </summary>
    private bool bulletLoaded = true;
    public float shootWindTime = 0.25f;
    public float putGunAwayTime = 1;

    [Header("Arm")]
    public int rotationOffset;

    public FindClosest findClosest;
    public GameObject BulletPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;
    public Transform sightLine;
    public Transform lArm;

    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;

    public float restingArmAngle;
    /// <summary>
    /// True from wind-up until the gun is put away, which keeps the shoot branch active even if the
    /// player leaves sight range.
    /// </summary>
    private bool shooting;

    void Start()
    {
        shooting = false;
        direction = -1;
        m_Anim.SetInteger("Direction", -1);
        // Integer Random.Range excludes its upper bound, so the +1 makes minSpeed reachable. With
        // the defaults, each axis gets a whole speed from -10 to -5 or from 5 to 10.
        if (Random.Range(0, 2) == 0)
        {
            xMove = Random.Range(-maxSpeed, -minSpeed + 1);
        }
        else
        {
            xMove = Random.Range(minSpeed, maxSpeed + 1);
        }

        if (Random.Range(0, 2) == 0)
        {
            yMove = Random.Range(-maxSpeed, -minSpeed + 1);
        }
        else
        {
            yMove = Random.Range(minSpeed, maxSpeed + 1);
        }

    }

    void FixedUpdate()
    {
        // The early returns run in this order: camera pan first, then client peers, then an
        // inactive activator. So clients never move or shoot this enemy themselves.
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

            //boundaries
            if (transform.position.y < -3)
            {
                // Anything below y = -3 counts as fallen out of the level.
                GameMaster.KILLEnemy(GetComponent<Enemy>(), "out of bounds", 3);
            }

            //bubble things
            if (!bubblePopped)
            {
                if (!enemy.shell)
                {
                    // Losing the shell turns the enemy into a falling body. It gets gravity, its
                    // bounce velocity is cleared, its head hitbox moves to layer 11 and its
                    // sprites move to the Enemy sorting layer.
                    rb.gravityScale = bubblePopGravity;
                    rb.velocity = new Vector2(0, 0);
                    headHitbox.layer = 11;
                    headSprite.sortingLayerName = "Enemy";
                    lArmSprite.sortingLayerName = "Enemy";
                    rArmSprite.sortingLayerName = "Enemy";

                    bubblePopped = true;
                }
                else
                {
                    // Each probe that touches any collider other than this object picks a new
                    // random speed pointing away from that side. If both opposite probes touch in
                    // the same step, the later check wins.
                    Collider2D[] collidersRight = Physics2D.OverlapCircleAll(rightBound.position, k_GroundedRadius, m_WhatToBounce);
                    for (int i = 0; i < collidersRight.Length; i++)
                    {
                        if (collidersRight[i].gameObject != gameObject)
                        {
                            m_Anim.SetTrigger("XBump");
                            xMove = Random.Range(-maxSpeed, -minSpeed + 1);
                        }
                    }

                    Collider2D[] collidersLeft = Physics2D.OverlapCircleAll(leftBound.position, k_GroundedRadius, m_WhatToBounce);
                    for (int i = 0; i < collidersLeft.Length; i++)
                    {
                        if (collidersLeft[i].gameObject != gameObject)
                        {
                            m_Anim.SetTrigger("XBump");
                            xMove = Random.Range(minSpeed, maxSpeed + 1);
                        }
                    }

                    Collider2D[] collidersUp = Physics2D.OverlapCircleAll(upBound.position, k_GroundedRadius, m_WhatToBounce);
                    for (int i = 0; i < collidersUp.Length; i++)
                    {
                        if (collidersUp[i].gameObject != gameObject)
                        {
                            m_Anim.SetTrigger("YBump");
                            yMove = Random.Range(-maxSpeed, -minSpeed + 1);
                        }
                    }

                    Collider2D[] collidersDown = Physics2D.OverlapCircleAll(downBound.position, k_GroundedRadius, m_WhatToBounce);
                    for (int i = 0; i < collidersDown.Length; i++)
                    {
                        if (collidersDown[i].gameObject != gameObject)
                        {
                            m_Anim.SetTrigger("YBump");
                            yMove = Random.Range(minSpeed, maxSpeed + 1);
                        }
                    }

                    // Acts as a floor for the bubble: once the bottom probe reaches y = -3, the
                    // enemy is forced upward before it can hit the kill height.
                    if (downBound.position.y <= -3)
                    {
                        m_Anim.SetTrigger("YBump");
                        yMove = Random.Range(minSpeed, maxSpeed + 1);
                    }

                    // The chosen speeds are reapplied every step, so gravity and collisions do not
                    // change the bubble's path.
                    rb.velocity = new Vector2(xMove, yMove);
                }



            }

            //aiming
            if (findClosest.closestPlayer != null)
            {
                // Range is measured from the sight line, while facing uses the normalized
                // direction from the same point.
                Vector3 playerDistance = findClosest.closestPlayer.transform.position - sightLine.position;
                float distance = playerDistance.magnitude;

                //AIM**************************************
                Vector3 differenceP = findClosest.closestPlayer.transform.position - barrelStart.position;
                differenceP.Normalize();

                float rotation_zP = Mathf.Atan2(differenceP.y, differenceP.x) * Mathf.Rad2Deg;
                Vector3 differenceL = findClosest.closestPlayer.transform.position - sightLine.position;
                differenceL.Normalize();


                if (distance <= findClosest.sightRange || shooting)
                {
                    Aim(differenceL);

                    //SHOOT*************************
                    if (bulletLoaded)
                    {
                        // Only the sign of the x direction is passed on, and it decides which way
                        // the bullet starts.
                        Shoot(differenceL.x);
                    }
                }
                else
                {
                    Aim(differenceL);
                }
            }
        }
        else
        {
            rb.velocity = new Vector2(0, 0);
        }


        
    }

    void Aim(Vector3 leftOrRight)
    {
        // An exactly vertical direction (x = 0) leaves the current facing unchanged.
        if (leftOrRight.x > 0)
        {
            
            m_Anim.SetInteger("Direction", 1);
        }
        if (leftOrRight.x < 0)
        {
            m_Anim.SetInteger("Direction", -1);
        }
    }

    void Shoot(float xDir)
    {
        StartCoroutine(Shooting(xDir));
    }

    [ClientRpc]
    void RpcSound(int i)
    {
        // 0 plays the gun-ready sound and 1 plays the shot sound. Other values do nothing.
        if (i == 0)
            Instantiate(gunRdy);
        if (i == 1)
            Instantiate(shootSound);
    }

    [ClientRpc]
    void RpcShot(float xDir)
    {
        // Runs on every client, and each one instantiates its own bullet locally. Each copy
        // therefore picks its own random motion in BubbleAlienBullet.Start.
        GameObject Bullet = Instantiate(BulletPrefab, barrelEnd.position, Quaternion.Euler(0, 0, 0));
        if (xDir > 0)
            Bullet.GetComponent<BubbleAlienBullet>().startLeft = false;
        else
            Bullet.GetComponent<BubbleAlienBullet>().startLeft = true;
    }

    /// <summary>
    /// With the defaults, the bullet leaves 0.25 s after the trigger, shooting stays true until
    /// 1.25 s, and the gun reloads at 3.25 s. That is the minimum time between shots.
    /// </summary>
    IEnumerator Shooting(float xDir)
    {
        m_Anim.SetTrigger("Shoot");
        RpcSound(0);
        // Cleared before the first yield, so the next physics step already sees the gun as empty.
        bulletLoaded = false;

        shooting = true;
        yield return new WaitForSeconds(shootWindTime);
        RpcSound(1);
        RpcShot(xDir);
        yield return new WaitForSeconds(putGunAwayTime);
        shooting = false;
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }
}
