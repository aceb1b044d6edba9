/*
 * On the server only, spawns objectToSpawn here with spawnProbability percent chance, then
 * network-destroys this spawner either way.
 */
using UnityEngine;
using Mirror;

public class NetworkSpawner : NetworkBehaviour
{
    public GameObject objectToSpawn;
    public int spawnProbability = 100;

    void Start()
    {
        if (!isServer) return;
        if (Random.Range(0, 100) < spawnProbability)
        {
            NetworkServer.Spawn(Instantiate(objectToSpawn, transform.position, transform.rotation));
        }
        NetworkServer.Destroy(this.gameObject);
    }
}
