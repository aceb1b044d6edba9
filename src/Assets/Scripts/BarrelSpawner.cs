/*
 * Spawns a barrel from barrelPrefab at this object's position and rotation every barrelSpawnGap
 * seconds, starting one gap after Start, and copies movingLeft onto each barrel.
 */
using UnityEngine;

public class BarrelSpawner : MonoBehaviour
{
    public int barrelSpawnGap = 4;
    public GameObject barrelPrefab;
    private float nextBarrelTime;
    public bool movingLeft;

    void Start() {
        nextBarrelTime = Time.time + barrelSpawnGap;
    }
    void FixedUpdate() {
        if(Time.time >= nextBarrelTime) {
            SpawnBarrel();
        }

    }
    void SpawnBarrel() {
        // The next spawn time is counted from now, not from the old deadline.
        nextBarrelTime = Time.time + barrelSpawnGap;
        GameObject barrel = Instantiate(barrelPrefab, this.transform.position, this.transform.rotation);
        barrel.GetComponent<Barrel>().movingLeft = movingLeft;
    }
}
