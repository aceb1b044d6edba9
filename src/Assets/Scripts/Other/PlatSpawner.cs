/*
 * Spawns a moving platform at this object's position and rotation every three seconds and copies
 * its four direction flags onto the new PlatformOnTrack.
 */
using UnityEngine;

public class PlatSpawner : MonoBehaviour
{
    [SerializeField]
    GameObject mobilePlat;
    /// <summary>
    /// Starts at zero, so the first platform appears on the first fixed step.
    /// </summary>
    private float nextSpawn;
    private int spawnInterval = 3;

    public bool left;
    public bool right;
    public bool up;
    public bool down;

    private void FixedUpdate()
    {
        if (Time.time >= nextSpawn)
        {
            SpawnPlat();
        }
    }

    private void SpawnPlat()
    {
        nextSpawn = Time.time + spawnInterval;
        PlatformOnTrack plat = Instantiate(mobilePlat, transform.position, transform.rotation).GetComponent<PlatformOnTrack>();
        plat.left = left;
        plat.right = right;
        plat.up = up;
        plat.down = down;
    }
}
