/*
 * Drives a networked enemy that patrols between ledges and, when a player comes within sight
 * range, either fires a burst of bullets or throws dynamite. FixedUpdate runs on every peer to
 * derive moveDir from the change in x for the animator. Ground checks, movement and attack choices
 * run only on the server, and only while the enemy activator is active and the camera is not
 * panning. Attacks run as server coroutines that clear bulletLoaded as a cooldown gate and call
 * ClientRpcs. Bullets, dynamite, sounds and arm poses are therefore created with Instantiate on
 * each client.
 */
using System.Collections;
using UnityEngine;
using Mirror;

public class Billy : NetworkBehaviour
{
    [SerializeField]
    public Objects objects;

    [HideInInspector]
    public bool m_Grounded;
    const float k_GroundedRadius = .2f;
    /// <summary>
    /// X position from the previous FixedUpdate; comparing against it gives moveDir, e.g. 3.0 then
    /// 3.2 yields 1.
    /// </summary>
    private float oldPositionX;
    public int moveSpeed = 10;
    [HideInInspector]
    public int moveDir;
    [HideInInspector]
    public int direction;
    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] private LayerMask m_WalkForwardBlocks;
    [Header("Arm")]
    public FindClosest findClosest;

    public GameObject BulletPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;
    public Transform sightLine;
    public Transform lArm;
    public bool shooting = false;
    /// <summary>
    /// World angle in degrees from barrelStart to the closest player, passed to RpcAim.
    /// </summary>
    private float barrelAimZ;
    [HideInInspector]
    public bool throwingDynamite;
    public float restingArmAngle;

    public Vector2 dynamiteMove;
    

    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;

    /// <summary>
    /// False from spawn until JustSpawned finishes, and during each attack plus its shootPause
    /// cooldown; an attack starts only while it is true.
    /// </summary>
    private bool bulletLoaded;
    public int shootPause = 2;
    public int shotsPerBurst = 3;
    public float pauseBetweenShot = 0.5f;
    public float shootWindTime = 0.25f;
    public float putGunAwayTime = 1f;
    public EnemyActivator enemyActivator;

    void Start()
    {
        shooting = false;

        direction = -1;

        // Arms the enemy after shootPause seconds, so it cannot attack the moment it spawns.
        StartCoroutine("JustSpawned");
    }

    void FixedUpdate()
    {
        //MoveDir Check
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
        // Runs before the server and panning guards, so every client animates walking from the
        // synced position alone.
        objects.m_Anim.SetInteger("moveDir", moveDir);
        oldPositionX = transform.position.x;

        if(PublicCamera.instance != null)
        {
            // While the camera pans, the AI is skipped for the frame and velocity is left as it
            // was.
            if (PublicCamera.instance.panning)
            {
                return;
            }
        }
        

        if (!isServer)
        {
            return;
        }

        if(enemyActivator.active == false)
        {
            return;
        }

        if (!objects.enemy.dying)
        {
            m_Grounded = false;

            // The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
            // This can be done using layers instead but Sample Assets will not overwrite your project settings.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
            // Any overlapping ground collider other than this object's own counts as grounded.
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject != gameObject)
                {
                    m_Grounded = true;
                }
            }

            //Grounder Check 2.0
            RaycastHit2D rightGHit = Physics2D.Raycast(objects.rGChecker.position, Vector2.down, 2f, m_WalkForwardBlocks);
            // When the right probe finds no ground within 2 units below, the enemy turns left and
            // swaps which probe is active, so the probe on the side it now walks toward is the one
            // tested.
            if (!rightGHit.collider && objects.rGChecker.gameObject.activeSelf)
            {
                direction = -1;
                objects.lGChecker.gameObject.SetActive(true);
                objects.rGChecker.gameObject.SetActive(false);
            }

            RaycastHit2D leftGHit = Physics2D.Raycast(objects.lGChecker.position, Vector2.down, 2f, m_WalkForwardBlocks);
            if (!leftGHit.collider && objects.lGChecker.gameObject.activeSelf)
            {
                direction = 1;
                objects.rGChecker.gameObject.SetActive(true);
                objects.lGChecker.gameObject.SetActive(false);
            }

            

            //Movement
            if (m_Grounded)
            {
                // Stands still while an attack runs; y velocity is kept so gravity still applies.
                if (!shooting && !throwingDynamite)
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
                // Airborne, horizontal speed is zeroed so the enemy drops straight down.
                objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
            }

            //If there is a closest player

            if (findClosest.closestPlayer != null)
            {
                //Aim
                Vector3 direction = findClosest.closestPlayer.transform.position - sightLine.position;
                float distance = direction.magnitude;

                //angle aiming
                Vector3 dirA = findClosest.closestPlayer.transform.position - barrelStart.position;
                dirA.Normalize();
                // Atan2 gives the angle in degrees, e.g. a player up and to the right at offset
                // (1,1) gives 45.
                barrelAimZ = Mathf.Atan2(dirA.y, dirA.x) * Mathf.Rad2Deg;

                //Normalized vector for if left or right
                Vector3 direc = findClosest.closestPlayer.transform.position - sightLine.position;
                direc.Normalize();

                //Check if they are in range
                if (distance <= findClosest.sightRange || shooting)
                {
                    RpcAim(direc, barrelAimZ, true);

                    //Loaded? of not
                    if (bulletLoaded)
                    {
                        //Shooting Chance
                        int chance = UnityEngine.Random.Range(0, 3);

                        if (chance == 0)
                        {
                            StartCoroutine("ThrowDynamite");
                        }
                        else
                        {
                            Shoot();
                        }
                    }
                }
                else
                {
                    RpcAim(direc, barrelAimZ, false);
                }
            }
            else
            {
                //If there is no closest player, reset barrel
                RpcAim(new Vector2(0, 0), 0, false);
            }
        }
        else
        {
            // While dying, all velocity is zeroed and no attacks start.
            objects.rb.velocity = new Vector2(0, 0); 
        }

        // Scene-view rays showing the 2-unit ledge probes.
        Debug.DrawRay(objects.rGChecker.position, Vector2.down * 2, Color.red);
        Debug.DrawRay(objects.lGChecker.position, Vector2.down * 2, Color.red);
    }

    [ClientRpc]
    void RpcAim(Vector3 leftOrRight, float barrelAimZ, bool aiming)
    {
        if (leftOrRight.x > 0)
        {
            objects.m_Anim.SetBool("FacingLeft", false);
        }
        if (leftOrRight.x < 0)
        {
            objects.m_Anim.SetBool("FacingLeft", true);
        }

        if(aiming == true)
        {
            if (leftOrRight.x > 0)
            {
                //Rotate Barrel
                if (shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 0, barrelAimZ);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 0, restingArmAngle);
                }
            }
            if (leftOrRight.x < 0)
            {
                //Rotate Barrel
                if (shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(180, 0, -barrelAimZ);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 180, -restingArmAngle);
                }
            }
        }
        else
        {
            //Rotate barrel back
            if (!objects.m_Anim.GetBool("FacingLeft"))
            {
                lArm.transform.rotation = Quaternion.Euler(0, 0, restingArmAngle);
            }
            else
            {
                lArm.transform.rotation = Quaternion.Euler(0, 180, -restingArmAngle);
            }
        }
    }

    [ClientRpc]
    void RpcDynamiteAnim(int i, bool TorF)
    {
        if(i == 0)
        {
            objects.m_Anim.SetBool("ThrowingDynamite", TorF);
        }
        else if(i == 1)
        {
            objects.m_Anim.SetTrigger("ThrowDynamiteArm");
        }
    }

    /// <summary>
    /// Timeline: raise, 0.2 s, arm trigger, 0.2 s, release, 0.14 s, lower, 0.2 s before walking
    /// resumes, then shootPause before reloading. throwingDynamite holds the enemy still until
    /// then.
    /// </summary>
    IEnumerator ThrowDynamite()
    {
        bulletLoaded = false;

        //Stop moving
        throwingDynamite = true;

        RpcDynamiteAnim(0, true);

        yield return new WaitForSeconds(.2f);

        RpcDynamiteAnim(1, true);

        yield return new WaitForSeconds(.2f);

        //Throw Dynamite
        if (objects.m_Anim.GetBool("FacingLeft"))
        {
            // Code 0 throws to the left and 1 to the right, read by RpcThrowDynamite.
            RpcThrowDynamite(0);
        }
        else
        {
            RpcThrowDynamite(1);
        }

        yield return new WaitForSeconds(.14f);

        RpcDynamiteAnim(0, false);

        yield return new WaitForSeconds(.2f);

        throwingDynamite = false;

        yield return new WaitForSeconds(shootPause);

        bulletLoaded = true;
    }

    [ClientRpc]
    void RpcThrowDynamite(int i)
    {
        if(i == 0)
        {
            GameObject dynamite = Instantiate(objects.dynamitePrefab, barrelEnd.transform.position, Quaternion.Euler(0,0,90));
            dynamite.GetComponent<BillysWeapons>().moveSpeed = new Vector2(-dynamiteMove.x, dynamiteMove.y);
        }
        else if(i == 1)
        {
            GameObject dynamite = Instantiate(objects.dynamitePrefab, barrelEnd.transform.position, Quaternion.Euler(0, 0, 90));
            dynamite.GetComponent<BillysWeapons>().moveSpeed = dynamiteMove;
        }
    }

    private void Shoot()
    {
        StartCoroutine("Shooting");
    }

    [ClientRpc]
    void RpcSound(int i)
    {
        if(i == 0)
        {
            Instantiate(gunRdy);
        }
        else if(i == 1)
        {
            Instantiate(shootSound);
        }
    }

    [ClientRpc]
    void RpcShot()
    {
        // Bullet takes barrelEnd's rotation, which follows lArm as RpcAim sets it.
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);
        objects.m_Anim.SetTrigger("Shoot");
    }

    /// <summary>
    /// Plays the ready sound and raises the arm, then waits shootWindTime. It fires shotsPerBurst
    /// shots spaced by pauseBetweenShot, with no wait after the last. With the defaults the last
    /// shot comes at 0.25 + 0.5×2 = 1.25 s, the arm lowers 1 s later, and it reloads after a
    /// further 2 s.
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

            if(i != shotsPerBurst -1)
            {
                yield return new WaitForSeconds(pauseBetweenShot);
            }
        }

        yield return new WaitForSeconds(putGunAwayTime);

        RpcShootingTrigger(false);

        yield return new WaitForSeconds(shootPause);

        bulletLoaded = true;
    }

    [ClientRpc]
    void RpcShootingTrigger(bool shootingStatus)
    {
        if (shootingStatus)
        {
            objects.m_Anim.SetBool("ArmUp", true);
            shooting = true;
        }
        else
        {
            objects.m_Anim.SetBool("ArmUp", false);
            shooting = false;
        }
    }

    IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    [System.Serializable]
    public class Objects
    {
        public Enemy enemy;
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;
        public Transform rGChecker;
        public Transform lGChecker;
        public GameObject dynamitePrefab;
    }
}
