/*
 * Spins the object about z by rotateSpeed degrees each physics step.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public float rotateSpeed = 1;
    void FixedUpdate()
    {
        transform.Rotate(0, 0, rotateSpeed);
    }
}
