using UnityEngine;

// A player trigger over the carriage's arena: the carriage sends riders and its cannons fire while a player is in it
public class EnemyCarriageArena : MonoBehaviour
{
    public EnemyCarriage enemyCarriage;
    private int playersInArena;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playersInArena++;
            enemyCarriage.playerInArena = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            playersInArena--;
            enemyCarriage.playerInArena = playersInArena > 0;
        }
    }
}
