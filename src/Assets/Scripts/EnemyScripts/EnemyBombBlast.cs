/*
 * Applies a blast trigger's effects. Any Player it touches takes damage, and any object with
 * BlockHealth takes one point. A building with a GridLayout also loses a 5x5 square of tiles
 * centred on the blast.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemyBombBlast : MonoBehaviour
{
    public int damage = 1;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision.CompareTag("Player"))
        {
            collision.GetComponent<Player>().DamagePlayer(damage);
        }
        if (!collision.CompareTag("Building") && collision.GetComponent<BlockHealth>() != null)
        {
            collision.GetComponent<BlockHealth>().dmgBlock(1);
        }
        if (collision.CompareTag("Building"))
        {
            if (collision.GetComponent<BlockHealth>() != null)
            {
                collision.GetComponent<BlockHealth>().dmgBlock(1);
            }
            if (collision.GetComponent<GridLayout>() != null)
            {
                // The cell comes from the blast's own position, not the collider's, so the cleared
                // square follows where the blast landed.
                Vector3Int gridPos = collision.GetComponent<GridLayout>().WorldToCell(transform.position);
                var tMap = collision.GetComponent<Tilemap>();
                Vector3Int collisionPos = tMap.WorldToCell(collision.transform.position);
                for (int i = 0; i < 5; i++)
                {
                    Debug.Log(i);
                    for (int j = 0; j < 5; j++)
                    {
                        // i and j run from 0 to 4, so x covers gridPos.x-2 to +2 and y covers
                        // gridPos.y+2 to -2. A blast in cell (10,4) clears cells (8..12, 2..6).
                        tMap.SetTile(new Vector3Int(gridPos.x - 2 + i, gridPos.y + 2 - j, gridPos.z), null);
                    }
                }
                

            }
        }
    }
}
