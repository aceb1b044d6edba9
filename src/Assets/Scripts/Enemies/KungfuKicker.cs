/*
 * Controls a ground enemy that chases the nearest visible player, jumps toward higher players and
 * performs timed kicks. Each physics step it derives facing from actual x movement and finds the
 * closest Player-tagged object. It then raycasts to check line of sight, and only on a clear view
 * does it pick a direction and walk. A ground-overlap check at the end of the step feeds the next
 * step's jump decision and the Ground animator parameter.
 */
using UnityEngine;

public class KungfuKicker : MonoBehaviour
{
    [SerializeField] public Objects objects;
    [System.Serializable]
    public class Objects
    {
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;
        public GameObject headHitbox;
        public GameObject bodyHitbox;
        public Transform sightLine;
    }
    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] private LayerMask m_WhatCanSee;
    [SerializeField] private float m_JumpForce = 25f;
    public int sightRange = 60;
    public float moveSpeed;
    public int kickSpeed = 20;
    public float searchDelay = 1f;
    [HideInInspector] public GameObject closest;
    [HideInInspector] public bool m_Grounded;
    const float k_GroundedRadius = .2f;
    [HideInInspector] public int direction;
    private bool moveLeft;
    private float oldX;

    [HideInInspector] public bool kicking;

    private float checkPlayerTime;

    [HideInInspector] public float kickStopTime;
    public float stopTimeAfterPass = 1f;

    void FixedUpdate()
    {
        // Facing comes from the real change in x since the previous step, not from direction.
        if (transform.position.x < oldX)
        {
            moveLeft = true;
        }
        else
        {
            moveLeft = false;
        }
        // While kicking, Kicking reapplies the kick velocity every step until Time.time reaches
        // kickStopTime.
        if (kicking)
        {
            Kicking();
            if (Time.time >= kickStopTime)
            {
                objects.m_Anim.SetBool("Kicking", false);
                kicking = false;
            }
        }
        objects.m_Anim.SetBool("FacingLeft", moveLeft);
        FindClosestEnemy();
        if (closest != null)
        {
            // Line of sight holds only when the first collider in m_WhatCanSee along this ray,
            // within sightRange, is tagged Player.
            RaycastHit2D hit = Physics2D.Raycast(objects.sightLine.position, closest.transform.position - objects.sightLine.position, sightRange, m_WhatCanSee);
            Debug.DrawRay(objects.sightLine.position, (closest.transform.position - objects.sightLine.position), Color.green);
            if (hit)
            {
                if (hit.transform.GetComponent<Collider2D>().CompareTag("Player"))
                {
                    // sightRange/2 is integer division: the default 60 gives 30-unit probes
                    // straight up and down.
                    RaycastHit2D hit2 = Physics2D.Raycast(objects.sightLine.position,Vector2.up, sightRange/2, m_WhatCanSee);
                    RaycastHit2D hit3 = Physics2D.Raycast(objects.sightLine.position, Vector2.down, sightRange/2, m_WhatCanSee);
                    if ((hit2 && hit2.transform.GetComponent<Collider2D>().CompareTag("Player")) || (hit3 && hit3.transform.GetComponent<Collider2D>().CompareTag("Player")))
                    {
                        // While a player is directly above or below, checkPlayerTime keeps moving
                        // forward, so direction is not re-chosen until searchDelay after the
                        // player leaves that column.
                        checkPlayerTime = Time.time + searchDelay;
                    }
                    if (Time.time >= checkPlayerTime)
                    {
                        if (closest.transform.position.x > transform.position.x)
                        {
                            direction = 1;
                        }
                        if (closest.transform.position.x < transform.position.x)
                        {
                            direction = -1;
                        }
                    }
                    if (!kicking)
                    {
                        objects.rb.velocity = new Vector2(direction * moveSpeed, objects.rb.velocity.y);
                        objects.m_Anim.SetBool("Moving", true);
                        // Jumps only if the player is more than 8 units higher; m_Grounded here is
                        // the previous step's ground result.
                        if (closest.transform.position.y > transform.position.y + 8 && m_Grounded)
                        {
                            EnemyJump();
                        }
                        if (closest.transform.position.y < transform.position.y - 8)
                        {
                            // When the player is more than 8 units below, both hitboxes move to
                            // layer 16; otherwise they use layer 11.
                            objects.headHitbox.layer = 16;
                            objects.bodyHitbox.layer = 16;
                        }
                        else
                        {
                            objects.headHitbox.layer = 11;
                            objects.bodyHitbox.layer = 11;
                        }
                    }
                }
                else
                {
                    // A clear ray that hits something other than a player, or no hit at all, stops
                    // walking unless a kick is in progress.
                    if (!kicking)
                    {
                        objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
                        objects.m_Anim.SetBool("Moving", false);
                    }
                }
            }
            else
            {
                if (!kicking)
                {
                    objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
                    objects.m_Anim.SetBool("Moving", false);
                }
            }
        }
        // The ground test runs after the movement logic and ignores the enemy's own object; its
        // result is used on the next step.
        m_Grounded = false;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
                m_Grounded = true;
        }
        objects.m_Anim.SetBool("Ground", m_Grounded);
        oldX = transform.position.x;
    }

    public void Kicking()
    {
        objects.m_Anim.SetBool("Kicking", true);
        objects.m_Anim.SetBool("Moving", false);
        objects.rb.velocity = new Vector2(direction * kickSpeed, objects.rb.velocity.y);
    }

    public void EnemyJump()
    {
        // Replaces the whole velocity, so horizontal speed is zeroed at the moment of the jump.
        objects.rb.velocity = Vector2.up * m_JumpForce;
        m_Grounded = false;
    }

    /// <summary>
    /// Compares squared distances to avoid square roots and stores the winner in closest.
    /// </summary>
    private GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }
}
