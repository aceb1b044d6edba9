/*
 * Controls a recruitable ghost ally that follows a player and shoots at visible enemies.
 * FixedUpdate does nothing until AllyRecruited supplies the player to follow. Once recruited, each
 * physics step it picks the nearest EnemyBody-tagged object that the player has a line of sight
 * to, faces it and starts the Shooting coroutine when loaded. It then sets velocity from distance
 * bands around the player, and teleports near the player when too far away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CowboyGhostAllyAi : MonoBehaviour
{
    [SerializeField]
    public Objects objects;
    public int recruitmentCost = 5;
    /// <summary>
    /// Set by AllyRecruited or FindPlayer; while null, the ally stays idle.
    /// </summary>
    [HideInInspector] public GameObject playerFollowing;
    [HideInInspector] public bool recruited;
    [HideInInspector] public GameObject closest;
    public int sightRange = 60;
    /// <summary>
    /// Cleared when a shot is fired and restored shootPause seconds later, which limits fire to one
    /// bullet per 1.5 s with the defaults.
    /// </summary>
    [HideInInspector] public bool bulletLoaded;
    public float shootPause = 1.5f;
    [SerializeField] LayerMask m_WhatCanSee;

    /// <summary>
    /// Each axis has four nested bands measured from the player. Inside maxXDist/maxYDist nothing
    /// is set; the next bands use the idle, mid and sprint speeds; beyond the teleport limit the
    /// ally jumps. With the defaults, the x limits are 8, 9, 25 and 100 units and the y limits 2,
    /// 5, 10 and 50.
    /// </summary>
    [Header("Distancing")]
    public float maxXDist = 8f;
    public float maxYDist = 2f;
    public float maxXDistMid = 9f;
    public float maxYDistMid = 5f;
    public float maxXDistSprint = 25f;
    public float maxYDistSprint = 10f;
    public int maxXDistTeleport = 100;
    public int maxYDistTeleport = 50;
    /// <summary>
    /// Speeds in units per second for the idle, mid and sprint bands; each band sets only the
    /// velocity component on its own axis.
    /// </summary>
    [Header("Speed")]
    public int yMoveSpeedIdle = 2;
    public int xMoveSpeedIdle = 2;
    public int yMoveSpeedMid = 10;
    public int xMoveSpeedMid = 10;
    public int yMoveSpeedSprint = 20;
    public int xMoveSpeedSprint = 20;

    void Start()
    {
        bulletLoaded = true;
        objects.anim.SetBool("Recruited", false);
    }

    void FixedUpdate()
    {
        if (recruited && playerFollowing != null)
        {
            FindClosestEnemy();

            if (closest != null)
            {
                // Equal x leaves facing as it was.
                if (transform.position.x > closest.transform.position.x)
                {
                    objects.anim.SetBool("FacingLeft", true);
                }
                if (transform.position.x < closest.transform.position.x)
                {
                    objects.anim.SetBool("FacingLeft", false);
                }

                if (bulletLoaded)
                {
                    // Sight is tested from the player's position, not the ally's, and the first
                    // hit on m_WhatCanSee must be tagged Enemy.
                    Vector3 otherDirection = closest.transform.position - playerFollowing.transform.position;

                    RaycastHit2D rayInfo = Physics2D.Raycast(playerFollowing.transform.position, otherDirection, sightRange, m_WhatCanSee);

                    if (rayInfo && rayInfo.transform.CompareTag("Enemy"))
                    {
                        StartCoroutine("Shooting");
                    }
                }
            }

            // If the ally is north of the player
            if (transform.position.y > playerFollowing.transform.position.y + maxYDist && transform.position.y < playerFollowing.transform.position.y + maxYDistMid)
            {
                // Example: 4 units above the player is past maxYDist (2) but inside maxYDistMid
                // (5), so the ally moves down at 2 units/s. At 7 units above, the mid band below
                // applies instead and it moves down at 10.
                objects.rb.velocity = new Vector2(objects.rb.velocity.x, -yMoveSpeedIdle);
            }

            // If the ally is south of the player
            if (transform.position.y < playerFollowing.transform.position.y - maxYDist && transform.position.y > playerFollowing.transform.position.y - maxYDistMid)
            {
                objects.rb.velocity = new Vector2(objects.rb.velocity.x, yMoveSpeedIdle);
            }

            //if the ally is to the right of the player
            if (transform.position.x > playerFollowing.transform.position.x + maxXDist && transform.position.x < playerFollowing.transform.position.x + maxXDistMid)
            {
                if (closest == null)
                {
                    // With no target, facing follows the direction of travel instead of the enemy.
                    objects.anim.SetBool("FacingLeft", true);
                }
                // Inside maxXDist no branch touches x velocity, so the ally keeps whatever
                // horizontal speed it last had. The same holds on y inside maxYDist, and exactly
                // on any band limit, since every comparison is strict.
                objects.rb.velocity = new Vector2(-xMoveSpeedIdle, objects.rb.velocity.y);
            }

            // If the ally is to the left of the player
            if (transform.position.x < playerFollowing.transform.position.x - maxXDist && transform.position.x > playerFollowing.transform.position.x - maxXDistMid)
            {
                if (closest == null)
                {
                    objects.anim.SetBool("FacingLeft", false);
                }
                objects.rb.velocity = new Vector2(xMoveSpeedIdle, objects.rb.velocity.y);
            }

            // If the ally is north of the player
            if (transform.position.y > playerFollowing.transform.position.y + maxYDistMid && transform.position.y < playerFollowing.transform.position.y + maxYDistSprint)
            {
                objects.rb.velocity = new Vector2(objects.rb.velocity.x, -yMoveSpeedMid);
            }

            // If the ally is south of the player
            if (transform.position.y < playerFollowing.transform.position.y - maxYDistMid && transform.position.y > playerFollowing.transform.position.y - maxYDistSprint)
            {
                objects.rb.velocity = new Vector2(objects.rb.velocity.x, yMoveSpeedMid);
            }

            //if the ally is to the right of the player
            if (transform.position.x > playerFollowing.transform.position.x + maxXDistMid && transform.position.x < playerFollowing.transform.position.x + maxXDistSprint)
            {
                objects.rb.velocity = new Vector2(-xMoveSpeedMid, objects.rb.velocity.y);
            }

            // If the ally is to the left of the player
            if (transform.position.x < playerFollowing.transform.position.x - maxXDistMid && transform.position.x > playerFollowing.transform.position.x - maxXDistSprint)
            {
                objects.rb.velocity = new Vector2(xMoveSpeedMid, objects.rb.velocity.y);
            }

            // If the ally is north of the player
            if (transform.position.y > playerFollowing.transform.position.y + maxYDistSprint && transform.position.y < playerFollowing.transform.position.y + maxYDistTeleport)
            {
                objects.rb.velocity = new Vector2(objects.rb.velocity.x, -yMoveSpeedSprint);
            }

            // If the ally is south of the player
            if (transform.position.y < playerFollowing.transform.position.y - maxYDistSprint && transform.position.y > playerFollowing.transform.position.y - maxYDistTeleport)
            {
                objects.rb.velocity = new Vector2(objects.rb.velocity.x, yMoveSpeedSprint);
            }

            //if the ally is to the right of the player
            if (transform.position.x > playerFollowing.transform.position.x + maxXDistSprint && transform.position.x < playerFollowing.transform.position.x + maxXDistTeleport)
            {
                objects.rb.velocity = new Vector2(-xMoveSpeedSprint, objects.rb.velocity.y);
            }

            // If the ally is to the left of the player
            if (transform.position.x < playerFollowing.transform.position.x - maxXDistSprint && transform.position.x > playerFollowing.transform.position.x - maxXDistTeleport)
            {
                objects.rb.velocity = new Vector2(xMoveSpeedSprint, objects.rb.velocity.y);
            }

            // TELE ------------------------------------------------------------------------------------------------------------------

            // If the ally is north of the player
            if (transform.position.y > playerFollowing.transform.position.y + maxYDistTeleport)
            {
                // Random.Range with ints excludes the upper bound, so the ally lands up to 20
                // whole units from the player on each axis. The y checks run first, and the x
                // checks then test the new position.
                transform.position = new Vector2(playerFollowing.transform.position.x + Random.Range(-20, 21), playerFollowing.transform.position.y + Random.Range(-20, 21));
            }

            // If the ally is south of the player
            if (transform.position.y < playerFollowing.transform.position.y - maxYDistTeleport)
            {
                transform.position = new Vector2(playerFollowing.transform.position.x + Random.Range(-20, 21), playerFollowing.transform.position.y + Random.Range(-20, 21));
            }

            //if the ally is to the right of the player
            if (transform.position.x > playerFollowing.transform.position.x + maxXDistTeleport)
            {
                transform.position = new Vector2(playerFollowing.transform.position.x + Random.Range(-20, 21), playerFollowing.transform.position.y + Random.Range(-20, 21));
            }

            // If the ally is to the left of the player
            if (transform.position.x < playerFollowing.transform.position.x - maxXDistTeleport)
            {
                transform.position = new Vector2(playerFollowing.transform.position.x + Random.Range(-20, 21), playerFollowing.transform.position.y + Random.Range(-20, 21));
            }
        }
    }

    public void AllyRecruited(GameObject player)
    {
        playerFollowing = player;
        objects.anim.SetBool("Recruited", true);
        // Gives a freshly recruited ally an initial drift of 2 units/s in positive x and positive
        // y with the defaults.
        objects.rb.velocity = new Vector2(xMoveSpeedIdle, yMoveSpeedIdle);
        recruited = true;
    }

    /// <summary>
    /// Fires one bullet from the ally, rotated toward closest as read at the start, plays the shot
    /// sound, then waits shootPause before allowing the next shot.
    /// </summary>
    IEnumerator Shooting()
    {
        bulletLoaded = false;
        Vector3 difference = closest.transform.position - transform.position;
        difference.Normalize();
        float rotation_z = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
        Instantiate(objects.bulletPrefab, transform.position, Quaternion.Euler(0f, 0f, rotation_z));
        objects.audio.Play();

        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }

    [System.Serializable]
    public class Objects
    {
        public Animator anim;
        public Rigidbody2D rb;
        public GameObject bulletPrefab;
        public AudioSource audio;
    }

    /// <summary>
    /// Resets closest on each call, so it is null when no candidate is visible. A candidate counts
    /// only when a ray from the player toward it, up to sightRange, first hits a collider tagged
    /// Enemy; the nearest by squared distance from the player wins.
    /// </summary>
    private GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("EnemyBody");
        float distance = Mathf.Infinity;
        closest = null;
        foreach (GameObject go in gos)
        {
            Vector3 otherDirection = go.transform.position - playerFollowing.transform.position;
            RaycastHit2D rayInfo = Physics2D.Raycast(playerFollowing.transform.position, otherDirection, sightRange, m_WhatCanSee);
            if (rayInfo && rayInfo.transform.CompareTag("Enemy"))
            {
                Debug.DrawRay(playerFollowing.transform.position, otherDirection, Color.blue);
                float curDistance = otherDirection.sqrMagnitude;
                if (curDistance < distance)
                {
                    closest = go;
                    distance = curDistance;
                }
            }
        }
        return closest;
    }

    /// <summary>
    /// Only an argument of 1 looks up a Player-tagged object and replaces playerFollowing; any
    /// other value returns the current one unchanged.
    /// </summary>
    private GameObject FindPlayer(int i)
    {
        if (i == 1)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            playerFollowing = player;
        }
        return playerFollowing;
    }
}
