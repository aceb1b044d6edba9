/*
 * When LevelMaster is present, spawns a shaman prefab at shamanSpawnPoint over the network if
 * LevelGenerator's spawnShaman flag is set.
 */
using Mirror;
using UnityEngine;

public class EndingZone : NetworkBehaviour
{
    [Header("Shaman")]
    public GameObject shamanPrefab;
    public Transform shamanSpawnPoint;

    LevelGenerator levelGenerator;

    void Start()
    {
        if (LevelMaster.instance != null)
        {

            levelGenerator = LevelGenerator.instance;
            if (levelGenerator.spawnShaman)
            {
                NetworkServer.Spawn(Instantiate(shamanPrefab,
               shamanSpawnPoint.position, transform.rotation));
            }

        }
        else Debug.LogError("LevelMaster not found");
    }
}
