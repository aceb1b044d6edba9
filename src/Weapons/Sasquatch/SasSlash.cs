/*
 * Moves the slash along its local right at moveSpeed units per second.
 */
using UnityEngine;

public class SasSlash : MonoBehaviour
{
    public int moveSpeed = 20;

    void FixedUpdate()
    {
        transform.Translate(Vector3.right * Time.fixedDeltaTime * moveSpeed);
    }
}
