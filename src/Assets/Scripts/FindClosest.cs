/*
 * Finds a target for the object it sits on, on the server only, each physics step. The first set
 * flag among findPlayerInRange, findPlayer, findPlayerSighted and findEnemySighted picks one
 * search. Results go to the public fields closestPlayer or closestEnemy, and the return values are
 * unused here. Sight tests cast from castFromTarget toward each candidate, up to sightRange
 * against m_WhatCanSee, and accept the candidate only if the first thing hit has the expected tag.
 */
using Mirror;
using UnityEngine;

public class FindClosest : NetworkBehaviour
{
    /// <summary>
    /// Maximum raycast length in world units for every search that tests sight.
    /// </summary>
    public int sightRange = 60;
    public GameObject closestPlayer;
    [HideInInspector]
    public GameObject closestEnemy;
    public bool findPlayerInRange;
    public bool findPlayer;
    public bool findPlayerSighted;
    public bool findEnemySighted;
    [SerializeField]
    public LayerMask m_WhatCanSee;
    public Transform castFromTarget;

    void FixedUpdate()
    {
        // Clients skip the search, so the result fields are kept up to date only on the server.
        if(!isServer)
        {
            return;
        }

        if (findPlayerInRange)
        {
            FindPlayerInRange();
        }
        else if(findPlayer)
        {
            FindClosestPlayer();
           
        }
        else if (findPlayerSighted)
        {
            FindPlayerSighted();
        }
        else if(findEnemySighted)
        {
            FindClosestEnemy();
        }
        
    }

    /// <summary>
    /// Stores the first player in FindGameObjectsWithTag order that is in sight, not the nearest,
    /// and stores null if none is.
    /// </summary>
    void FindPlayerInRange()
    {
        GameObject[] playerList;
        playerList = GameObject.FindGameObjectsWithTag("Player");

        if (playerList != null)
        {
            Vector3 position = castFromTarget.position;
            // Local variable that shadows the field; the field is written through this.
            GameObject closestPlayer = null;
            foreach (GameObject potentialTarget in playerList)
            {
                Vector3 directionToTarget = potentialTarget.transform.position - position;
                RaycastHit2D rayHit = Physics2D.Raycast(position, directionToTarget, sightRange, m_WhatCanSee);


                if (rayHit)
                {
                    // Only the first hit's tag is checked, so any Player-tagged collider in the
                    // way counts as sight of potentialTarget.
                    if (rayHit.transform.CompareTag("Player"))
                    {
                        Debug.DrawRay(position, directionToTarget, Color.blue);

                        closestPlayer = potentialTarget;
                        this.closestPlayer = closestPlayer;
                        return;
                    }
                }
            }
            if (closestPlayer == null)
            {
                this.closestPlayer = null;
            }
            
        }
        else
        {
            this.closestPlayer = null;
        }
        return;
    }
    /// <summary>
    /// Nearest player by distance alone, with no sight test; the field is not cleared first, so
    /// with no players it keeps its previous value.
    /// </summary>
    GameObject FindClosestPlayer()
    {
        GameObject[] playerList;
        playerList = GameObject.FindGameObjectsWithTag("Player");
        float closest = Mathf.Infinity;
        Vector3 position = castFromTarget.position;
        foreach (GameObject potentialTarget in playerList)
        {
            Vector3 toPoint = potentialTarget.transform.position - position;
            // Squared distances sort in the same order as distances without a square root: 3 and 4
            // units compare as 9 and 16.
            float curDistance = toPoint.sqrMagnitude;

            if (curDistance < closest)
            {
                closestPlayer = potentialTarget;
                closest = curDistance;
            }
        }
        return closestPlayer;
    }

    /// <summary>
    /// Nearest player among those in sight; the field is cleared to null first, so it stays null if
    /// none is seen.
    /// </summary>
    GameObject FindPlayerSighted()
    {
        GameObject[] playerList;
        playerList = GameObject.FindGameObjectsWithTag("Player");
        float closest = Mathf.Infinity;
        closestPlayer = null;
        Vector3 position = castFromTarget.position;
        foreach (GameObject potentialTarget in playerList)
        {
            Vector3 directionToTarget = potentialTarget.transform.position - position;
            RaycastHit2D rayHit = Physics2D.Raycast(position, directionToTarget, sightRange, m_WhatCanSee);
            

            if (rayHit)
            {
                if (rayHit.transform.CompareTag("Player"))
                {
                    Debug.DrawRay(position, directionToTarget, Color.blue);
                    float curDistance = directionToTarget.sqrMagnitude;
                    if (curDistance < closest)
                    {
                        closestPlayer = potentialTarget;
                        closest = curDistance;
                    }
                }
            }
        }
        return closestPlayer;
    }
    /// <summary>
    /// Candidates are objects tagged EnemyBody, but the ray's first hit must be tagged Enemy; the
    /// nearest such candidate is stored, or null.
    /// </summary>
    GameObject FindClosestEnemy()
    {
        GameObject[] enemyList;
        enemyList = GameObject.FindGameObjectsWithTag("EnemyBody");
        float closest = Mathf.Infinity;
        closestEnemy = null;
        Vector3 position = castFromTarget.position;
        foreach (GameObject potentialTarget in enemyList)
        {
            Vector3 directionToTarget = potentialTarget.transform.position - position;
            RaycastHit2D rayHit = Physics2D.Raycast(position, directionToTarget, sightRange, m_WhatCanSee);


            if (rayHit)
            {
                if (rayHit.transform.CompareTag("Enemy"))
                {
                    Debug.DrawRay(position, directionToTarget, Color.blue);
                    float curDistance = directionToTarget.sqrMagnitude;
                    if (curDistance < closest)
                    {
                        closestEnemy = potentialTarget;
                        closest = curDistance;
                    }
                }               
            }
        }
        return closestEnemy;
    }
}
