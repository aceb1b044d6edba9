/*
 * Moves the object by movement in local space every physics step.
 */
using UnityEngine;

public class RainbowCloud : MonoBehaviour
{
    public Vector2 movement;

    void FixedUpdate()
    {
        transform.Translate(movement);
    }
}
