/*
 * Keeps one dynamite object parented to the spawner. When a downward ray from dynaDropPoint hits a
 * Player-tagged collider, it releases the dynamite and spawns a new one after dynamiteSpawnTime
 * seconds. SpawnTimer clears dynamiteObject at once, so no further drop can happen while it waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DynamiteSpawner : MonoBehaviour
{
    
    public GameObject dynamitePrefab;
    public int dynamiteSpawnTime = 5;
    [HideInInspector]
    public GameObject dynamiteObject;
    public Transform dynaDropPoint;
    public int rayLength = 10;
    public LayerMask recognizePlayer;
    public int bombGrav = 5;
    public void Start()
    {
        DynamiteSpawn();
    }
    void FixedUpdate()
    {
        RaycastHit2D seePlayer = Physics2D.Raycast(dynaDropPoint.position, Vector2.down, rayLength, recognizePlayer);
        if (seePlayer.collider != null)
        {
            if (dynamiteObject != null)
            {
                if (seePlayer.collider.CompareTag("Player"))
                {
                    DynamiteDropped();
                }
            }
                
        }
        Debug.DrawRay(dynaDropPoint.position, Vector2.down * rayLength, Color.green);
    }

    IEnumerator SpawnTimer()
    {
        dynamiteObject = null;
        yield return new WaitForSeconds(dynamiteSpawnTime);
        DynamiteSpawn();
    }
    public void DynamiteDropped()
    {
        dynamiteObject.GetComponent<EnemyBomb>().bombDropped = true;
        // The added Rigidbody2D makes the bomb fall with a gravity scale of bombGrav. Unparenting
        // it stops the bomb from moving with the spawner.
        dynamiteObject.gameObject.AddComponent<Rigidbody2D>().gravityScale = bombGrav;
        dynamiteObject.transform.parent = null;
        StartCoroutine("SpawnTimer");
    }

    public void DynamiteSpawn()
    {
        // Spawned at the spawner's position and as its child, so it stays with the spawner until
        // dropped.
        GameObject dynamite = Instantiate(dynamitePrefab, transform.position, transform.rotation, transform);
        dynamiteObject = dynamite;
    }
}
