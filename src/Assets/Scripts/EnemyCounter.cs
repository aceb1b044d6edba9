using UnityEngine;

// Counts the enemies still alive, so the level can only be finished once they are all dead
public class EnemyCounter : MonoBehaviour
{
    public static EnemyCounter instance;

    [HideInInspector]
    public int enemyCount;

    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
        int count = 0;
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            if (!enemy.GetComponent<Enemy>().dying)
            {
                count++;
            }
        }
        enemyCount = count;
    }
}
