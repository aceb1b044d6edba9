/*
 * Subtracts damage from health, destroying the block once it reaches zero.
 */
using UnityEngine;

public class BlockHealth : MonoBehaviour
{
    public int health = 3;

    public void dmgBlock(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
