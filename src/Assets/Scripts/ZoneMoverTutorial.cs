/*
 * Moves the tutorial camera on as soon as any player enters this trigger.
 */
using UnityEngine;

public class ZoneMoverTutorial : MonoBehaviour
{
    [SerializeField] private PublicCameraTutorial publicCamera;
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            publicCamera.AllIn();
        }
    }
}
