/*
 * Turns this transform toward the aim point every frame. With controller number 0 the aim is the
 * mouse position relative to the player; with any other number it is the controller's aim vector.
 * The angle comes from Atan2 and is divided by reverseMultiplier. On the left half the transform
 * is flipped, around Y when aiming upward and around X when aiming downward.
 */
using UnityEngine;
using CarbonController;

public class HeadRotation : MonoBehaviour
{

    public ControllerManager controllerManager;

    public Transform player;
    void Start()
    {
        // If no manager is assigned in the inspector, it is taken from the root's
        // PlatformerCharacter2D.
        if(controllerManager==null)
            controllerManager = transform.root.GetComponent<PlatformerCharacter2D>().controllerManager;
    }

    public float reverseMultiplier = 1f;
    // Update is called once per frame
    void Update()
    {
        if (controllerManager.controllerNumber == 0)
        {
            Vector3 direction = Camera.main.ScreenToWorldPoint(Input.mousePosition) - player.position;
            direction.Normalize();
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Example for the left half: direction (-0.7, 0.7) gives an angle of 135, so with a
            // multiplier of 1 the rotation becomes Y 180 and Z -135+90 = -45.
            if (direction.x >= 0)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, angle / reverseMultiplier + 0);
            }
            if (direction.x < 0)
            {
                if (direction.y >= 0)
                {
                    transform.rotation = Quaternion.Euler(0, 180, -angle / reverseMultiplier + 90);
                }
                if (direction.y < 0)
                {
                    transform.rotation = Quaternion.Euler(180f, 0, -angle / reverseMultiplier + 90);
                }
            }
        }
        else
        {
            // This vector is not normalized, but Atan2 uses only its direction. A zero vector
            // gives an angle of 0 and takes the x >= 0 branch.
            Vector2 direction = controllerManager.controllerAim;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            if (direction.x >= 0)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, angle / reverseMultiplier + 0);
            }
            if (direction.x < 0)
            {
                if (direction.y >= 0)
                {
                    transform.rotation = Quaternion.Euler(0, 180, -angle / reverseMultiplier + 90);
                }
                if (direction.y < 0)
                {
                    transform.rotation = Quaternion.Euler(180f, 0, -angle / reverseMultiplier + 90);
                }

            }
        }



    }
}
