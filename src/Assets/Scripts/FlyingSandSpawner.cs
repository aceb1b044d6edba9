/*
 * Every four seconds, spawns a randomly chosen prefab from flyingSand at a random point in the box
 * spanned by the two spawn transforms, or exactly at one of them when maxOnly or minOnly is set,
 * and hands its destructTime to the spawned FlyingSand component.
 */
using UnityEngine;

public class FlyingSandSpawner : MonoBehaviour
{
    public GameObject[] flyingSand;

    public Transform sandSpawnMin;
    public Transform sandSpawnMax;

    int spawnTimeGap = 4;
    private float spawnTimer;

    public float destructTime = 4f;

    public bool maxOnly;
    public bool minOnly;

    void Start()
    {
        spawnTimer = Time.time;
    }

    private void FixedUpdate()
    {
        if (Time.time >= spawnTimer)
        {
            int randomNum = Random.Range(0, flyingSand.Length);
            Vector2 randomPos = new Vector2(Random.Range(sandSpawnMin.position.x, sandSpawnMax.position.x), Random.Range(sandSpawnMin.position.y, sandSpawnMax.position.y));
            // maxOnly is checked first, so it wins when both flags are set.
            if (maxOnly)
            {
                randomPos = sandSpawnMax.position;
            }
            else if (minOnly)
            {
                randomPos = sandSpawnMin.position;
            }
            GameObject flyers = Instantiate(flyingSand[randomNum], randomPos, transform.rotation);
            flyers.GetComponent<FlyingSand>().destructTime = destructTime;
            // The next spawn time is counted from now, so the gap follows this spawn.
            spawnTimer = Time.time + spawnTimeGap;
        }
    }
}
