/*
 * After spawnTime seconds, spawns quantity blasts evenly rotated about z, then removes this
 * component so it fires once.
 */
using UnityEngine;

public class DynamiteBoom : MonoBehaviour
{
    public GameObject explosionBlast;
    public float spawnTime = 0.25f;
    public int quantity = 4;
    float spawnNow;
    // Start is called before the first frame update
    void Start()
    {
        spawnNow = Time.time + spawnTime;
    }

    void FixedUpdate()
    {
        if (Time.time >= spawnNow)
        {
            // Integer division: 4 gives 90, for rotations 0, 90, 180 and 270.
            int angle = 360 / quantity;

            for (int i = 0; i < quantity; i++)
            {
                Instantiate(explosionBlast, transform.position, Quaternion.Euler(0, 0, angle * i));
            }

            Destroy(this);
        }
    }
}
