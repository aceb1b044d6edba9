/*
 * Drives a ground enemy that can drop in by parachute and then, if marked as a stalker, chases the
 * nearest Player-tagged object. Each physics step runs in a fixed order: parachute descent, chase
 * steering from a sight raycast, ground check, a stop when there is no target, then animator
 * updates from the change in position since the last step. The sight ray and two vertical probes
 * decide between sprint and walk speed and whether facing may flip. closest, direction,
 * checkPlayerTime and the old position fields carry state from one step to the next.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;

public class ArenaGroundEnemyAi : MonoBehaviour
{
    public float moveSpeed = 10f;
    public float sprintSpeed = 20f;
    [SerializeField] private float m_JumpForce = 25f;
    //the way the A.I's target is determined relative to it's position. 
    public float searchDelay = 1f;
    [SerializeField]
    public Objects objects;

    [HideInInspector]
    public GameObject closest;

    /// <summary>
    /// Maximum length of the sight raycast toward the target.
    /// </summary>
    public int sightRange;
    public int dropSpeed = 10;

    [HideInInspector] public int enemyFloor;

    [HideInInspector]
    public bool m_Grounded;            // Whether or not the player is grounded.
    const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded

    //Anim
    float oldPositionX;
    float oldPositionY;
    [HideInInspector] public float speed;
    int airDir;

    [HideInInspector]
    public int direction;
    [SerializeField] LayerMask m_WhatIsGround;                          // A mask determining what is ground to the character
    [SerializeField] LayerMask m_WhatCanSee;

    public bool stalker;

    /// <summary>
    /// Time.time before which direction is not recomputed while sprinting; it is pushed forward on
    /// each step that a player sits on a vertical probe.
    /// </summary>
    float checkPlayerTime;

    /// <summary>
    /// World y where the descent ends: one of 57, 42 or 27, picked in Start.
    /// </summary>
    float parachuteStopY;
    bool parachuting;
    public bool startParachuting; //toggled by other script

    void Start()
    {
        // While falling, both hitboxes sit on layer 16; FixedUpdate moves them back to layer 11 on
        // landing. Random.Range with int bounds excludes the upper bound, so x is 0, 1 or 2 with
        // equal chance.
        if (startParachuting)
        {
            parachuting = true;
            objects.headHitbox.layer = 16;
            objects.bodyHitbox.layer = 16;

            int x = Random.Range(0, 3);
            if(x == 2) parachuteStopY = 57;
            if(x == 1) parachuteStopY = 42;
            if(x == 0) parachuteStopY = 27;
        }
        else
        {
            parachuting = false;
        }
    }

   private void FixedUpdate()
    {

//parachute down
        if(parachuting)
        {
            // Descent overrides all other motion: x is zeroed and y is held at -dropSpeed until
            // the stop height is reached.
            objects.rb.velocity = new Vector2(0f, -dropSpeed);

            if(transform.position.y <= parachuteStopY) {
                objects.headHitbox.layer = 11;
                objects.bodyHitbox.layer = 11;
                parachuting = false;
            }
        }

//move towards closest player and raycast at them

         if (!parachuting && stalker)
         {

            // Refreshes closest; with no Player-tagged objects in the scene, closest keeps its
            // previous value.
            FindClosestEnemy();

            if(closest != null)
            {
                // Ray from sightLine toward the target, limited to sightRange and the m_WhatCanSee
                // layers; the first collider hit decides between sprint and walk.
                RaycastHit2D hitInfo= Physics2D.Raycast(objects.sightLine.position, (closest.transform.position - objects.sightLine.position), sightRange, m_WhatCanSee);
                
                Debug.DrawRay(objects.sightLine.position, (closest.transform.position - objects.sightLine.position), Color.green);

                if(hitInfo)
                {
                    if(hitInfo.transform.GetComponent<Collider2D>().CompareTag("Player"))
                    {
                        // Vertical probes, 100 units each way: while a player is directly above or
                        // below, the facing update keeps being delayed, so the enemy runs on in
                        // its current direction rather than flipping under or over the player.
                        RaycastHit2D hitInfo2 = Physics2D.Raycast(objects.sightLine.position, Vector2.up, 100, m_WhatCanSee);
                        RaycastHit2D hitInfo3 = Physics2D.Raycast(objects.sightLine.position, Vector2.down, 100, m_WhatCanSee);


                        if((hitInfo2 && hitInfo2.transform.GetComponent<Collider2D>().CompareTag("Player")) || (hitInfo3 && hitInfo3.transform.GetComponent<Collider2D>().CompareTag("Player")))
                        {
                            checkPlayerTime = Time.time + searchDelay;
                        }

                        // When the x positions are equal neither branch runs and direction is
                        // unchanged.
                        if(Time.time >= checkPlayerTime)
                        {
                            if(closest.transform.position.x > transform.position.x)
                            {
                                direction = 1;
                            }
                            if(closest.transform.position.x < transform.position.x)
                            {
                                direction = -1;
                            }
                        }

                        // Only x is set, so y velocity from gravity or a jump carries through.
                        objects.rb.velocity = new Vector2((direction * sprintSpeed), objects.rb.velocity.y);
                    }
                    else
                    {
                        //no player hit, follow player
                        objects.rb.velocity = new Vector2((direction * moveSpeed), objects.rb.velocity.y);
                    }
                }
                else
                {
                    // Nothing hit within range: turn toward the target at walking speed; equal x
                    // counts as to the right.
                    if(transform.position.x > closest.transform.position.x)
                    {
                        direction = -1;
                    }
                    else
                    {
                         direction = 1;
                    }
                    objects.rb.velocity = new Vector2((direction * moveSpeed), objects.rb.velocity.y);
                }
            }
         }

        //Ground check
        m_Grounded = false;

        // Grounded means any collider on m_WhatIsGround within 0.2 units of m_GroundCheck, other
        // than this object's own.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
                m_Grounded = true;
        }

//reset to walking
        if(closest == null)
        {
            // No target: stop horizontally but keep any fall or jump.
            objects.rb.velocity = new Vector2(0f, objects.rb.velocity.y);
        }

//send animations
        objects.m_Anim.SetBool("Ground", m_Grounded);
        // speed is the x distance moved since the previous step, not a rate; e.g. 10 units per
        // second over a 0.02 s step gives 0.2.
        speed = Mathf.Abs(transform.position.x - oldPositionX);
        objects.m_Anim.SetFloat("speed", speed);
        objects.m_Anim.SetInteger("moveDir", direction);

        if(!m_Grounded)
        {

            // airDir and oldPositionY change only while airborne, so the first airborne step
            // compares with the last airborne y; with no y change airDir keeps its last value.
            if(transform.position.y > oldPositionY) airDir = 1;

            if(transform.position.y < oldPositionY) airDir = -1;

            objects.m_Anim.SetInteger("airDirection", airDir);
            oldPositionY = transform.position.y;
        }

        oldPositionX = transform.position.x;
    }

    /// <summary>
    /// Replaces the whole velocity, so horizontal motion is dropped; m_Grounded stays false until
    /// the next ground check in FixedUpdate.
    /// </summary>
    public void EnemyJump()
    {
        objects.rb.velocity = Vector2.up * m_JumpForce;
        
        m_Grounded = false;
    }

    /// <summary>
    /// Linear search over Player-tagged objects by squared distance, which ranks the same as
    /// distance without a square root; writes the winner into closest as well as returning it.
    /// </summary>
    GameObject FindClosestEnemy() {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos) {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance) {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }

    [System.Serializable]
    public class Objects
    {
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;
        public Transform sightLine;

        public GameObject headHitbox;
        public GameObject bodyHitbox;
    }

}
