/*
 * Moves the camera on once every living player stands in this trigger and no required enemy is
 * active. Trigger events count the players inside. FixedUpdate compares that count with the number
 * of alive players, then deactivates this object and calls PublicCamera.AllIn.
 */
using UnityEngine;

public class ZoneMover : MonoBehaviour
{
    private int playerCount;
    private int playerGoal = 1;
    [SerializeField] private PublicCamera publicCamera;
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            playerCount++;
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            playerCount--;
        }
    }

    private void FixedUpdate()
    {
        if (GameMaster.gm.allPlayerStats.Count > 0)
        {
            int temp = 0;
            foreach (PlayerStats stat in GameMaster.gm.allPlayerStats)
            {
                if (stat.alive == true)
                {
                    temp += 1;
                }
            }
            // With no one alive, the goal keeps its last value, which starts at 1.
            if (temp > 0)
            {
                playerGoal = temp;
            }

        }
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        bool endEarly = false;
        foreach (GameObject enemy in enemies)
        {
            if (enemy.GetComponent<EnemyActivator>() != null)
            {
                if (enemy.GetComponent<EnemyActivator>().active == true)
                {
                    // Enemies that lack an EnemyActivator, are inactive or are marked optional do
                    // not hold the zone.
                    if (enemy.GetComponent<EnemyActivator>().optional != true)
                    {
                        endEarly = true;
                    }
                }
            }
        }
        if (endEarly == true)
        {
            return;
        }
        if (playerCount == playerGoal)
        {
            gameObject.SetActive(false);
            publicCamera.AllIn();
        }

    }
}
