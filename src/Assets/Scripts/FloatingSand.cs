/*
 * Server-side platform that bobs vertically between its start height plus downLimit and its start
 * height plus upLimit, starting in a random direction.
 */
using Mirror;
using UnityEngine;

public class FloatingSand : NetworkBehaviour
{

    public float upLimit;
    public float downLimit;
    float upStop;
    float downStop;

    public float moveSpeed;

    private int direction;
    // Start is called before the first frame update
    void Start()
    {
        if (!isServer)
        {
            return;
        }
        // Limits are offsets from the start: y 2 with upLimit 1 and downLimit -1 bounces between 1
        // and 3, overshooting by up to one step.
        upStop = transform.position.y + upLimit;
        downStop = transform.position.y + downLimit;

        if (Random.Range(0, 2) == 0)
        {
            direction = 1;
        }
        else
        {
            direction = -1;
        }
    }

    void FixedUpdate()
    {
        if (!isServer)
        {
            return;
        }
        if (transform.position.y > upStop)
        {
            direction = -1;
        }
        if (transform.position.y < downStop)
        {
            direction = 1;
        }
        transform.Translate(new Vector2(0, direction * moveSpeed) * Time.deltaTime);
    }
}
