/*
 * Moves a flying enemy that holds a height above anything on recognizeWalls and either patrols
 * between two x borders or drifts horizontally toward the nearest player. Each physics step,
 * unless steadyHeight is set, two box overlaps below verticalDetector choose to rise, hold or
 * sink. The mode then sets horizontal motion, and the border checks flip moveRight and update the
 * animator.
 */
using UnityEngine;

public class AirEnemyAi : MonoBehaviour
{
    public float moveSpeed;
    public Rigidbody2D rb;
    [HideInInspector] public GameObject closest;
    [HideInInspector] public GameObject closeststairs;
    public Animator m_Anim;
    public int heightCheckDistX = 5;
    public Transform verticalDetector;
    public int heightToMaintain = 10;
    public int moveUpSpeed = 1;
    public int moveDownSpeed = 1;

    [HideInInspector] public int currentMoveSpeed;
    [HideInInspector] public int enemyFloor;
    public bool moveRight;
    public LayerMask recognizeWalls;
    [HideInInspector] public bool steadyHeight;

    [Header("Patrol")]
    public bool patrolMode;
    public Vector2 rightPatrolX;
    public Vector2 leftPatrolX;
    public int patrolDist = 10;

    void Start()
    {
        setPatrolXY();
    }

    void FixedUpdate()
    {
        if (steadyHeight == false)
        {
            // A BoxCast with zero direction and zero distance works as an overlap test. The first
            // box spans from the detector down heightToMaintain units, centred half that distance
            // below (integer division, so 11 gives 5). The second box is 3 units tall, centred
            // heightToMaintain + 1 below. With the defaults, a wall in the top 10 units lifts the
            // enemy, a wall only in the lower band holds it, and nothing below sinks it, so it
            // hovers about heightToMaintain up.
            RaycastHit2D hit = Physics2D.BoxCast(new Vector2(verticalDetector.transform.position.x, verticalDetector.transform.position.y - heightToMaintain / 2), new Vector3(heightCheckDistX, heightToMaintain, 1), 0, new Vector2(0, 0), 0, recognizeWalls);
            RaycastHit2D hit2 = Physics2D.BoxCast(new Vector2(verticalDetector.transform.position.x, verticalDetector.transform.position.y - heightToMaintain - 1), new Vector3(heightCheckDistX, 3, 1), 0, new Vector2(0, 0), 0, recognizeWalls);
            if (hit.collider != null)
            {
                rb.velocity = new Vector2(rb.velocity.x, moveUpSpeed);
            }
            if (hit.collider == null)
            {
                if (hit2.collider != null)
                {
                    rb.velocity = new Vector2(rb.velocity.x, 0);
                }
                if (hit2.collider == null)
                {
                    rb.velocity = new Vector2(rb.velocity.x, -moveDownSpeed);
                }
            }
        }

        if (!patrolMode)
        {
            FindClosestEnemy();
            // Only x chases the player; y is kept, so the height control above still decides
            // vertical motion.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(closest.transform.position.x, transform.position.y), moveSpeed * Time.fixedDeltaTime);
        }

        if (patrolMode)
        {
            if (moveRight)
            {
                rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
            }
            else
            {
                rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
            }
        }

        // When the enemy touches the patrol borders, move the other direction
        if (transform.position.x > rightPatrolX.x)
        {
            moveRight = false;
        }
        if (transform.position.x < leftPatrolX.x)
        {
            moveRight = true;
        }
        m_Anim.SetBool("moveRight", moveRight);
    }

    public void setPatrolXY()
    {
        // Only switches patrol mode on; Start calls it, so the enemy begins in patrol mode.
        patrolMode = true;
    }

    /// <summary>
    /// Compares squared distances to every Player-tagged object; with none found, closest keeps its
    /// earlier value.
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

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1, 0, 0, 0.5f);
        Gizmos.DrawCube(new Vector2(verticalDetector.transform.position.x, verticalDetector.transform.position.y - heightToMaintain / 2), new Vector3(heightCheckDistX, heightToMaintain, 1));

        Gizmos.color = new Color(1, 1, 0, 0.5f);
        Gizmos.DrawCube(new Vector2(verticalDetector.transform.position.x, verticalDetector.transform.position.y - heightToMaintain - 1), new Vector3(heightCheckDistX, 3, 1));
    }
}
