/*
 * Spawns enemiesToSpawn random enemies from tier level of the EnemyDatabase on the GameMaster
 * object, each on a different random spot, then destroys itself over the network.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnerController : NetworkBehaviour
{
    public List<Transform> spawnSpots = new List<Transform>();

    public int enemiesToSpawn = 3;

    public int level;

    void Awake()
    {
        // Caps the count at the number of spots, since each spawn uses up one spot.
        if (spawnSpots.Count < enemiesToSpawn)
        {
            enemiesToSpawn = spawnSpots.Count;
        }
    }

    void Start()
    {
        if(GameMaster.gm == null)
        {
            Debug.LogError("Gm not found");
        }
        EnemyDatabase enemyDb = GameMaster.gm.GetComponent<EnemyDatabase>();
        for (int i = 0; i < enemiesToSpawn; i++)
        {
            int position = Random.Range(0, spawnSpots.Count);
            Transform spawnSpot = spawnSpots[position];
            GameObject enemyToSpawn = enemyDb.level[level].enemy[Random.Range(0, enemyDb.level[level].enemy.Length)];

            NetworkServer.Spawn(Instantiate(enemyToSpawn, spawnSpot.position, transform.rotation));
            // Removing the used spot keeps the spots distinct; for example, 5 spots and 3 enemies
            // leave 2 spots unused.
            spawnSpots.RemoveAt(position);
            
        }
        NetworkServer.Destroy(gameObject);

        
    }

}
