/*
 * Gives a Rigidbody2D a set velocity, either every physics step when constantMotion is on, or once
 * startTime seconds after Start. With xOnly the body's current vertical velocity is kept, so
 * gravity still acts on it.
 */
using UnityEngine;

public class RigidBodyMover : MonoBehaviour
{
    private Rigidbody2D rb;
    public Vector2 velocity;
    public float startTime;
    private float moveNow;
    private bool moveStarted;
    public bool constantMotion;
    public bool xOnly;


    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        if(rb == null)
        {
            Debug.LogError("RB Not Found");
        }
    }
    void Start()
    {
        moveNow = Time.time + startTime;
    }

    void FixedUpdate()
    {
        if (constantMotion)
        {
            if (!xOnly)
            {
                rb.velocity = new Vector2(velocity.x, velocity.y);
                return;
            }
            rb.velocity = new Vector2(velocity.x, rb.velocity.y);
            return;
        }
        // moveStarted limits the delayed push to a single application; after that, physics alone
        // changes the velocity.
        if(Time.time >= moveNow && moveStarted == false)
        {
            if (!xOnly)
            {
                rb.velocity = new Vector2(velocity.x, velocity.y);
            }
            else
            {
                rb.velocity = new Vector2(velocity.x, rb.velocity.y);                
            }
            moveStarted = true;
        }
    }
}
