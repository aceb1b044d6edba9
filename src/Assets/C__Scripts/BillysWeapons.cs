using UnityEngine;

public class BillysWeapons : MonoBehaviour
{
    // Set by Billy for a left or right throw
    [HideInInspector]
    public Vector2 moveSpeed;

    void Start()
    {
        GetComponent<Rigidbody2D>().velocity = moveSpeed;
    }
}
