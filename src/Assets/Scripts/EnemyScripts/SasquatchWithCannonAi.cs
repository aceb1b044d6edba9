/*
 * Drives an enemy that shoots at the nearest Player-tagged object and leaps back and forth between
 * its start point and otherBound. Each physics step it updates grounding, toggles a crouch
 * animation on a random timer, turns to face the target and ray-casts to it. With a clear line to
 * the Player it slams when nextSlamTime is due, or otherwise fires when the shot cooldown allows.
 * A landing detected in FixedUpdate starts HitGround, which clears the Animator's Slamming flag
 * and schedules the next slam.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SasquatchWithCannonAi : MonoBehaviour
{
    public float shotPause = 5;
    public int sightRange = 60;
    bool idle = true;

    public int changeCrouchMax = 5;
    public int changeCrouchMin = 2;


    [SerializeField] public Objects objects;
    public Transform otherBound;
    [HideInInspector]
    public GameObject closest;

    public float jumpPower = 30;
    public float slamLandPause = 0.5f;
    int slamTimeMin = 4;
    int slamTimeMax = 5;

    public bool atRightBound = true;

    public string soundToPlay = "SasquatchCannon";
    public string slamSound = "SasquatchSlam";
    private AudioManager audioManager;

    const float k_GroundedRadius = .35f;
    private bool m_Grounded;
    private bool inAir = false;

    private float nextTimeToShoot = 0f;

    [SerializeField] private LayerMask m_WhatIsGround;

    [SerializeField] private LayerMask m_WhatCanSee;

    private float changeCrouchTime = 0;
    private bool crouchLow = false;
    bool firstTimeSeePlayer = true;

    private float xSlamSpeed;
    private float nextSlamTime;
    [HideInInspector]
    public float leapBoundR;
    [HideInInspector]
    public float leapBoundL;
    float jumpTime;
    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }

        //init bounds
        if (atRightBound)
        {
            // The enemy starts at one end of its leap range, and otherBound marks the other end.
            leapBoundL = otherBound.position.x;
            leapBoundR = this.transform.position.x;
        }
        else
        {
            leapBoundR = otherBound.position.x;
            leapBoundL = this.transform.position.x;
        }

        //init xSlamSpeed
        jumpTime = jumpPower * 2 / objects.rb.gravityScale / 10f;
        Debug.Log("Jump Time: " + jumpTime);
        // This speed makes one leap cross the whole range during the flight time. With jumpPower
        // 30 and gravityScale 6, jumpTime is 30*2/6/10 = 1, so bounds 10 apart give 10 units per
        // second.
        xSlamSpeed = (leapBoundR - leapBoundL) / jumpTime;
        Debug.Log("xSlamSpeed: " + xSlamSpeed);

    }

    void FixedUpdate()
    {

        m_Grounded = false;

        Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            // Colliders on this object are ignored so it never counts as its own ground.
            if (colliders[i].gameObject != gameObject)
            {
                m_Grounded = true;
            }
        }
        objects.m_Anim.SetBool("Grounded", m_Grounded);


        // A landing counts only when the body is grounded, was airborne and is falling. The
        // falling check skips take-off frames, and clearing inAir starts HitGround once per
        // landing.
        if (m_Grounded && inAir)
        {
            if (objects.rb.velocity.y < 0)
            {
                StartCoroutine("HitGround");
                inAir = false;
            }

        }

        if (!m_Grounded)
        {
            inAir = true;
        }


        if (Time.time >= changeCrouchTime)
        {
            if (crouchLow)
            {
                objects.m_Anim.SetBool("CrouchLow", false);
                crouchLow = false;
            }
            else
            {
                objects.m_Anim.SetBool("CrouchLow", true);
                crouchLow = true;
            }

            // The integer Random.Range excludes its maximum, so the +1 makes changeCrouchMax
            // inclusive. With the defaults the crouch flips every 2 to 5 whole seconds.
            changeCrouchTime = Time.time + Random.Range(changeCrouchMin, changeCrouchMax + 1);
        }



        // The return value is unused because the method stores its result in closest, which keeps
        // its last value if no Player-tagged object exists.
        FindClosestEnemy();


        if (closest != null)
        {
            Vector3 distance = closest.transform.position - transform.position;
            distance.Normalize();
            if (distance.x >= 0f && objects.m_Anim.GetBool("FacingLeft"))
            {
                objects.m_Anim.SetBool("FacingLeft", false);
            }
            if (distance.x < 0 && !objects.m_Anim.GetBool("FacingLeft"))
            {
                objects.m_Anim.SetBool("FacingLeft", true);
            }

            // The Player counts as seen only when it is the first thing on m_WhatCanSee that the
            // ray hits, so anything nearer on that mask blocks sight.
            RaycastHit2D cast = Physics2D.Raycast(objects.sightLine.position, (closest.transform.position - objects.sightLine.position), sightRange, m_WhatCanSee);
            if (cast)
            {
                if (cast.transform.CompareTag("Player"))
                {
                    if (firstTimeSeePlayer)
                    {
                        // nextSlamTime starts at 0, so without this first timer the enemy would
                        // slam the moment it saw the Player.
                        nextSlamTime = Time.time + Random.Range(slamTimeMin, slamTimeMax + 1);
                        firstTimeSeePlayer = false;
                    }
                    idle = false;
                    // A due slam takes priority over a shot, and no shots fire while Slamming is
                    // set.
                    if (Time.time >= nextSlamTime)
                    {
                        
                        Slam();
                    }

                    else if (Time.time >= nextTimeToShoot && !objects.m_Anim.GetBool("Slamming"))
                    {
                        LaunchProjectile();
                        
                    }
                    
                }
                else
                {
                    idle = true;
                }
            }
            else idle = true;
  
        }

        objects.m_Anim.SetBool("Idle", idle);

    }

    GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        float closestDist = Mathf.Infinity;
        Vector3 currPosition = transform.position;
        foreach(GameObject go in gos)
        {
            Vector3 dist = go.transform.position - currPosition;
            // Comparing squared distances picks the same nearest object without square roots.
            var currentDist = dist.sqrMagnitude;
            if (currentDist < closestDist)
            {
                closest = go;
                closestDist = currentDist;
            }
        }
        return closest;
    }

    void LaunchProjectile()
    {
        audioManager.PlaySound(soundToPlay);
        objects.m_Anim.SetTrigger("Shoot");
        if (!objects.m_Anim.GetBool("FacingLeft"))
        {
            Instantiate(objects.bulletPrefabs, objects.shootPoint.position, transform.rotation);
        }
        else
        {
            // When facing left the bullet spawns turned 180 degrees about z so it travels the
            // other way.
            Instantiate(objects.bulletPrefabs, objects.shootPoint.position, Quaternion.Euler(0, 0, 180));

        }
        nextTimeToShoot = Time.time + shotPause;
    }


    void Slam()
    {
        // This pushes the next slam far ahead so none starts mid-flight. HitGround replaces it
        // with the real timer after landing.
        nextSlamTime = Time.time + 50;
        objects.m_Anim.SetBool("Slamming", true);
        if (atRightBound)
        {
            // It leaps toward the opposite bound and flips atRightBound, so successive slams
            // alternate direction.
            objects.rb.velocity = new Vector2(-xSlamSpeed, jumpPower);
            atRightBound = false;
        }
        else
        {
            objects.rb.velocity = new Vector2(xSlamSpeed, jumpPower);
            atRightBound = true;
        }

    }

    IEnumerator HitGround()
    {

        // Any motion left over from the leap is cancelled on landing.
        objects.rb.velocity = new Vector2(0f, 0f);
        EmitSlamParticle();

        yield return new WaitForSeconds(slamLandPause);
        objects.m_Anim.SetBool("Slamming", false);
        // With slamTimeMin 4 and slamTimeMax 5, the next slam comes 4 or 5 seconds after the
        // landing pause ends.
        nextSlamTime = Time.time + Random.Range(slamTimeMin, slamTimeMax + 1);
    }

    void EmitSlamParticle()
    {
        audioManager.PlaySound(slamSound);
        objects.slamLight.Play();
        objects.slamDark.Play();
    }

    /// <summary>
    /// Groups the scene references this AI needs so they can be set in the Inspector.
    /// </summary>
    [System.Serializable]
    public class Objects
    {
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;

        public Transform sightLine;
        public Transform shootPoint;
        public GameObject bulletPrefabs;

        public ParticleSystem slamLight;
        public ParticleSystem slamDark;
    }

}
