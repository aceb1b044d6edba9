/*
 * Moves the skull by moveSpeed in local space each physics step, so it follows its own rotation.
 */
using UnityEngine;

public class BullKingSkull : MonoBehaviour
{
    public Vector2 moveSpeed;

    private void FixedUpdate()
    {
        transform.Translate(moveSpeed);
    }

}
