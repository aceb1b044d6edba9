/*
 * Drives a ground enemy that runs at a steady speed and turns back at walkway edges. On each
 * physics step it sets the horizontal velocity and tests for ground contact. It then feeds the
 * animator values taken from the change in position since the last step, and casts downward from
 * reverseCheck to find the ledge. EnemyJump can launch it upward from outside this class.
 */
using UnityEngine;

public class GroundEnemyAi : MonoBehaviour
{
    public float sprintSpeed;
    public Rigidbody2D rb;
    public Animator m_Anim;
    public Transform reverseCheck;
    public Transform m_GroundCheck;
    public Transform sightLine;
    public int sightRange;
    
    [HideInInspector] public bool m_Grounded;
    [SerializeField] float m_JumpForce = 25;
    const float k_GroundedRadius = .2f;
    private float oldPositionX;
    private float oldPositionY;
    [HideInInspector] public float speed;
    private int airDir;
    [HideInInspector] public int direction;
    [SerializeField] LayerMask m_WhatIsGround;
    [SerializeField] public LayerMask m_WalkForwardBlocks;
    [SerializeField] LayerMask m_WhatCanSee;
    public bool startRandomDir = true;
    private float checkPlayerTime;
    public float searchDelay = 1f;
    private bool goStraight;

    void Start ()
    {
        // The enemy starts out running left (negative x).
        direction = -1;
    }
    void FixedUpdate ()
    {
        //run forward
        rb.velocity = new Vector2(direction * sprintSpeed, rb.velocity.y);

        //groundCheck
        m_Grounded = false;
        // Any collider on the ground layers other than this enemy's own counts as ground.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
            {
                m_Grounded = true;
            }
        }

        //set animations
        m_Anim.SetBool("Ground", m_Grounded);
        // This is the distance moved since the last physics step, not units per second.
        speed = Mathf.Abs((transform.position.x - oldPositionX));
        m_Anim.SetFloat("speed", speed);

        //if in the air set whether going up or down
        if (!m_Grounded)
        {
            // If y has not changed, airDir keeps its last value. oldPositionY is only updated
            // while airborne, so the first airborne step compares against the height from the
            // previous time in the air.
            if (transform.position.y > oldPositionY)
            {
                airDir = 1;
            }

            if (transform.position.y < oldPositionY)
            {
                airDir = -1;
            }
            m_Anim.SetInteger("airDirection", airDir);
            oldPositionY = transform.position.y;
        }
        oldPositionX = transform.position.x;

        //if enemy reaches a walkway edge turn around
        goStraight = false;
        // goStraight is cleared just above, so this probe runs on every step.
        if (!goStraight)
        {
            // Looks up to 2 units below the probe; any hit on the walkway layers means there is
            // still floor ahead.
            RaycastHit2D[] hitInfo = Physics2D.RaycastAll(reverseCheck.position, Vector2.down, 2f, m_WalkForwardBlocks);
            Debug.DrawLine(reverseCheck.position, new Vector2(reverseCheck.position.x, reverseCheck.position.y - 2f), Color.red);

            for (int i = 0; i < hitInfo.Length; i++)
            {
                if (hitInfo[i].collider)
                {
                    goStraight = true;
                }
            }

            if (!goStraight && m_Grounded)
            {
                // The new direction points away from the side the probe sits on. With the probe at
                // x 5 and the body at x 4 the result is -1, so the enemy turns back from the edge.
                // This only happens while grounded, so it does not flip in mid-air.
                direction = reverseCheck.position.x > transform.position.x ? -1 : 1;
            }
            m_Anim.SetInteger("moveDir", direction);
        }
    }

    public void EnemyJump()
    {
        // This replaces the whole velocity, so horizontal speed is zero until the next FixedUpdate
        // sets it again.
        rb.velocity = Vector2.up * m_JumpForce;
        m_Grounded = false;
    }
}
