/*
 * Picks how many enemies a zone gets and spawns them over the network. DecideQuantity draws a
 * count, caps it by LevelMaster's shared qiLeft budget, subtracts it and passes it to
 * SpawnOnStart.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;

public class ZoneControl : NetworkBehaviour
{
    public Transform endingPoint;
    public List<Transform> heartVaseSpots;

    [Header("Spawn On Start")]
    public bool spawnOnStart;
    public int tier;
    public List<Transform> spawnPoints;
    [Header("Settings")]
    public int enemyCount;

    private bool enemiesSpawned;
    private bool spawnEnemies;
    private EnemyDatabase ED;

    private void Awake()
    {
        ED = EnemyDatabase.instance;
    }

    public void SpawnOnStart(int i)
    {
        if (spawnOnStart == true)
        {
            // spawnEnemies is copied from GameMaster only in DecideQuantity, so calling this first
            // spawns nothing.
            if (spawnEnemies == true)
            {
                for (int x = 0; x < i; x++)
                {
                    // tier is 1-based. Each used spawn point is removed, so the list needs at
                    // least i entries.
                    int r = Random.Range(0, ED.level[tier - 1].enemy.Length);
                    int r2 = Random.Range(0, spawnPoints.Count);
                    NetworkServer.Spawn(Instantiate(ED.level[tier - 1].enemy[r], spawnPoints[r2].position, transform.rotation));
                    spawnPoints.RemoveAt(r2);
                }
            }
        }
    }

    public void DecideQuantity()
    {
        spawnEnemies = GameMaster.gm.spawnEnemies;
        // The count ranges from 1 to enemyCount inclusive. For example, enemyCount 3 rolling 3
        // with qiLeft 2 yields 2 and leaves qiLeft at 0.
        int x = Random.Range(1, enemyCount + 1);
        if (LevelMaster.instance == null)
        {
            Debug.LogError("No level master found");
        }
        else
        {
            LevelMaster lm = LevelMaster.instance;
            if (x > lm.qiLeft)
            {
                x = lm.qiLeft;
            }
            lm.qiLeft -= x;
        }

        if (spawnOnStart == true)
        {
            SpawnOnStart(x);
        }
    }
}
