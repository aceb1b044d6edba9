/*
 * Moves a ranged ground enemy: optional parachute drop, then, while grounded and mobile, either
 * patrols at patrolMoveSpeed in direction or stands still. patrolMode and direction are written
 * each step by ArenaRangerArm, which turns patrol off while the player is in sight. Each step ends
 * by sending the sign of the x movement to the animator.
 */
using UnityEngine;

public class ArenaGroundRangerAi : MonoBehaviour
{
   [SerializeField]
    public Objects objects;

//mobile
    public bool mobile = true;
    public int moveSpeed = 10;
    /// <summary>
    /// Set by ArenaRangerArm: true unless the sight ray hits a player.
    /// </summary>
    [HideInInspector] public bool patrolMode = true;
    [HideInInspector] public int currentMoveSpeed;
    public int patrolMoveSpeed = 10;

    float oldPositionX;

    public int dropSpeed = 10;

//parachuting
    float parachuteStopY;
    bool parachuting;
    public bool startParachuting; //toggled by other script

//ground checking  
    [HideInInspector]
    public bool m_Grounded;            // Whether or not the player is grounded.
    const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded
    [HideInInspector] public int moveDir;
    /// <summary>
    /// Facing sign (1 or -1) set by ArenaRangerArm; multiplied by patrolMoveSpeed while patrolling.
    /// </summary>
    [HideInInspector] public int direction;
    [SerializeField] LayerMask m_WhatIsGround;                          // A mask determining what is ground to the character

    void Start()
    {
        // Same drop setup as the other arena enemies: hitboxes on layer 16 while falling, stop
        // height 57, 42 or 27 chosen with equal chance.
        if (startParachuting)
        {
            parachuting = true;
            objects.headHitbox.layer = 16;
            objects.bodyHitbox.layer = 16;

            int x = Random.Range(0,3);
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
        //Ground check
        m_Grounded = false;

        // The ground check runs first so the movement step below uses this step's value.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
                m_Grounded = true;
        }

        if(parachuting)
        {
            objects.rb.velocity = new Vector2(0f, -dropSpeed);

            if(transform.position.y <= parachuteStopY) {
                objects.headHitbox.layer = 11;
                objects.bodyHitbox.layer = 11;
                parachuting = false;
            }
        }

        // Horizontal velocity is set only on the ground; in the air x velocity is left to physics.
        if(!parachuting && mobile && m_Grounded)
        {
            if(!patrolMode)
                objects.rb.velocity = new Vector2(0f, objects.rb.velocity.y);
            if(patrolMode)
                objects.rb.velocity = new Vector2(direction * patrolMoveSpeed, objects.rb.velocity.y);
        }

        // moveDir is -1, 0 or 1 from the x change since the last step; exact float equality gives
        // 0 only when the body has not moved at all.
        if(transform.position.x > oldPositionX) 
        {
            moveDir = 1;
        }
        if(transform.position.x == oldPositionX) 
        {
            moveDir = 0;
        }
        if(transform.position.x < oldPositionX)
        {
            moveDir = -1;
        }
        objects.m_Anim.SetInteger("moveDir", moveDir);

        oldPositionX = transform.position.x;
    }

    [System.Serializable]
    public class Objects
    {
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;

        public GameObject headHitbox;
        public GameObject bodyHitbox;
    }
}
