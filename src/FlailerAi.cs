/*
 * Runs a walking enemy with a constantly spinning forearm. Each physics step it finds the nearest
 * Player-tagged object and casts a sight ray toward it. It walks toward that object only when the
 * first hit along the ray is the player, and stops otherwise. It also sets the ground and facing
 * animator flags. Facing comes from movement since the previous step, tracked through oldX, which
 * must be saved at the end of each step.
 */
using UnityEngine;

public class FlailerAi : MonoBehaviour
{
    [System.Serializable]
    public class Objects
    {
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;
        public GameObject headHitbox;
        public GameObject bodyHitbox;
        public Transform sightLine;
        public Transform rForeArm;
    }

    [SerializeField] public Objects objects;
    [SerializeField] float m_JumpForce = 25f; // Amount of force added when the player jumps.
    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] public LayerMask m_WalkForwardBlocks;
    [SerializeField] private LayerMask m_WhatCanSee;
    public int spinSpeed;
    public float moveSpeed;

    [HideInInspector] public GameObject closest;
    public int sightRange;
    [HideInInspector] public bool m_Grounded;
    const float k_GroundedRadius = 0.2f;
    [HideInInspector] public int direction;
    bool moveLeft;
    float oldX;

    void FixedUpdate()
    {
        // Compares against the previous step's x, so an enemy standing still reads as not facing
        // left.
        if (transform.position.x < oldX)
        {
            moveLeft = true;
        }
        else
        {
            moveLeft = false;
        }
        objects.m_Anim.SetBool("FacingLeft", moveLeft);

        // Constant spinning
        objects.rForeArm.transform.Rotate(0f, 0f, spinSpeed * Time.deltaTime);

        // The return value is ignored; the method writes closest itself, and when no Player-tagged
        // objects exist it leaves the previous value in place.
        FindClosestEnemy();

        // Enemy AI
        // If we see the player
        if (closest != null)
        {
            // The ray is capped at sightRange and only hits m_WhatCanSee layers, so anything on
            // those layers between them blocks sight.
            RaycastHit2D seePlayer = Physics2D.Raycast(objects.sightLine.position, closest.transform.position - objects.sightLine.position, sightRange, m_WhatCanSee);
            Debug.DrawRay(objects.sightLine.position, closest.transform.position - objects.sightLine.position, Color.green);
            if (seePlayer)
            {
                if (seePlayer.transform.GetComponent<Collider2D>().CompareTag("Player"))
                {
                    if (closest.transform.position.x > transform.position.x)
                    {
                        direction = 1;
                    }
                    // When both x positions are equal, direction keeps its previous value.
                    if (closest.transform.position.x < transform.position.x)
                    {
                        direction = -1;
                    }
                    objects.rb.velocity = new Vector2(direction * moveSpeed, objects.rb.velocity.y);
                    objects.m_Anim.SetBool("Moving", true);
                }
                else
                {
                    objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
                    objects.m_Anim.SetBool("Moving", false);
                }
            }
            else
            {
                objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
                objects.m_Anim.SetBool("Moving", false);
            }
        }

        // Reset first, so grounded is true only if a ground collider other than this object
        // overlaps the check circle on this step.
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

    /// <summary>
    /// Replaces the whole velocity, so horizontal motion is zeroed; grounded stays false until the
    /// next ground check finds ground.
    /// </summary>
    public void EnemyJump()
    {
        objects.rb.velocity = Vector2.up * m_JumpForce;
        m_Grounded = false;
    }

    GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            // Comparing squared distances gives the same order as real distances without a square
            // root.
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
