/*
 * Spawns one enemy prefab at this object's position plus an offset. It copies patrol settings onto
 * whichever known AI component the new enemy carries, then destroys the spawner, so each spawner
 * produces one enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject enemyPrefab;
    public float xOffset;
    public float yOffset;
    public bool mobile = true;
    public Vector2 rightPatrolX;
    public Vector2 leftPatrolX;
    public List<Vector2> dynamiteSpots = new List<Vector2>();
    public bool steadyHeight;

    public void SpawnEnemy()
    {
        // The offsets are added in world units and ignore the spawner's rotation and scale.
        GameObject enemyObject = Instantiate(enemyPrefab, new Vector2(transform.position.x + xOffset, transform.position.y + yOffset), Quaternion.identity);
        if (enemyObject.GetComponent<GroundRangerAi>() != null)
        {
            GroundRangerAi enemyRanger = enemyObject.GetComponent<GroundRangerAi>();
        }
        if (enemyObject.GetComponent<GroundEnemyAi>() != null)
        {
            GroundEnemyAi enemyHit = enemyObject.GetComponent<GroundEnemyAi>();
        }
        if (enemyObject.GetComponent<AirEnemyAi>() != null)
        {
            AirEnemyAi enemyAir = enemyObject.GetComponent<AirEnemyAi>();
            // Air enemies receive both patrol vectors whole, along with the steady-height flag.
            enemyAir.rightPatrolX = rightPatrolX;
            enemyAir.leftPatrolX = leftPatrolX;
            enemyAir.steadyHeight = steadyHeight;
        }
        if (enemyObject.GetComponent<SasquatchWithCannonAi>() != null)
        {
            SasquatchWithCannonAi enemySasquatch = enemyObject.GetComponent<SasquatchWithCannonAi>();
            // The Sasquatch uses only the x of each patrol vector, as its right and left leap
            // limits.
            enemySasquatch.leapBoundR = rightPatrolX.x;
            enemySasquatch.leapBoundL = leftPatrolX.x;
        }
        if (enemyObject.GetComponent<BigShotgunner>() != null)
        {
            BigShotgunner enemyShotgunner = enemyObject.GetComponent<BigShotgunner>();
        }

        if (enemyObject.GetComponent<Billy>() != null)
        {
            Billy enemyBilly = enemyObject.GetComponent<Billy>();
            for (int i = 0; i < dynamiteSpots.Count; i++)
            {
            }
        }

        // Removes the spawner's own object, not the enemy it just created.
        Destroy(gameObject);
    }

}
