/*
 * Keeps the linked artillery AI's playersInRange equal to the number of Player-tagged colliders
 * overlapping this trigger, and the artillery fires only while that number is above zero.
 */
using UnityEngine;

public class GroundArtillerySensor : MonoBehaviour
{
    public GroundArtilleryAi gArtAi;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            gArtAi.playersInRange++;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            gArtAi.playersInRange--;
        }
    }
}
