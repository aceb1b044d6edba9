/*
 * Flies a cannonball leftward in its local frame and, after splitTime seconds, bursts it into
 * three splitBullets fanned toward the nearest Player-tagged object. Start sets the split deadline
 * and picks the target once. FixedUpdate then either performs the split and ends the ball, or
 * moves it and checks a ground-layer circle for a hit. If no target was found, the ball never
 * splits and only a hit removes it.
 */
using Mirror;
using UnityEngine;

public class SplitCannonBall : MonoBehaviour
{
    [SerializeField]
    private LayerMask m_WhatIsGround;
    private const float k_GroundedRadius = 1.3f;
    public int damage = 1;
    public int moveSpeed = 60;
    public GameObject hitEffect;
    public GameObject splitBullets;
    public float splitTime;
    float timeToSplit;
    public float sideAngle;

    [HideInInspector]
    public GameObject closest;
    // Start is called before the first frame update
    void Start()
    {
        // The deadline is set once at spawn, and the target is chosen here rather than re-chosen
        // each step.
        timeToSplit = Time.time + splitTime;
        FindClosestEnemy();
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, k_GroundedRadius);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        Collider2D collider;
        // If you have a closest player, prepare to split towards them
        if (closest != null)
        {
            // Get the direction
            Vector3 dir = closest.transform.position - transform.position;
            dir.Normalize();

            // Get the angle to the player
            float rot_z = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

            // Begin Splitting
            if (Time.time >= timeToSplit)
            {
                Instantiate(splitBullets, transform.position, Quaternion.Euler(0f, 0f, rot_z));
                Instantiate(splitBullets, transform.position, Quaternion.Euler(0f, 0f, rot_z + sideAngle));
                Instantiate(splitBullets, transform.position, Quaternion.Euler(0f, 0f, rot_z - sideAngle));
                Destroy(gameObject);
                return;
            }
        }
        transform.Translate(Vector3.left * Time.fixedDeltaTime * moveSpeed);
        collider = Physics2D.OverlapCircle(transform.position, k_GroundedRadius, m_WhatIsGround);
        if (collider != null)
        {
            if (collider.CompareTag("Player"))
            {
                // A player still inside its invulnerability window is passed through without
                // damage, and the ball keeps flying.
                if (!collider.GetComponent<Player>().invulnerableState)
                {
                    collider.GetComponent<Player>().DamagePlayer(damage);
                    DestroyProjectile();
                }
            }
            if (collider.CompareTag("Obstacle"))
            {
                DestroyProjectile();
            }
            if (collider.CompareTag("Building"))
            {
                DestroyProjectile();
            }
        }
    }

    void DestroyProjectile()
    {
        Instantiate(hitEffect, transform.position, Quaternion.identity);
        Destroy(gameObject);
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
            // Squared distance keeps the same order as true distance without a square root; with
            // no Player-tagged objects, closest keeps its previous value.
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
