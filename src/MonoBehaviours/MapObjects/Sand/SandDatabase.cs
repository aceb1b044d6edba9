/*
 * Spawns a copy of sand prefab i at a point, using this object's rotation.
 */
using Mirror;
using UnityEngine;

public class SandDatabase : MonoBehaviour
{
    public GameObject[] sandBlocks;    
    public void SpawnSand(Vector2 spawnPoint, int i)
    {
        Instantiate(sandBlocks[i], spawnPoint, transform.rotation);        
    }
}
