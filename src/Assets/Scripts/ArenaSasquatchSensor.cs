/*
 * Counts Player-tagged colliders inside this trigger into the sasquatch's playersInRange, which
 * stops its walking and allows its cannon to fire.
 */
using UnityEngine;

public class ArenaSasquatchSensor : MonoBehaviour
{
    public ArenaSasquatchWithCannon sasAi;

    private void OnTriggerEnter2D(Collider2D other) {
        if(other.CompareTag("Player")) sasAi.playersInRange++;
    }

    private void OnTriggerExit2D(Collider2D other) {
        if(other.CompareTag("Player")) sasAi.playersInRange--;
    }
}
