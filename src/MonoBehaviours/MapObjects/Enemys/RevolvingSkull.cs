/*
 * Moves the object along its local x axis every physics step on the server only, turning it to
 * follow the edges of blocks on m_WalkForwardBlocks. The four direction flags record the heading,
 * and each turn clears one flag, sets the next and rotates the transform by 90 degrees. A ray in
 * avoidDirection turns it counterclockwise when something is ahead. A ray in sweepDirection turns
 * it clockwise when the surface beside it runs out.
 */
using Mirror;
using UnityEngine;

public class RevolvingSkull : NetworkBehaviour
{    
    [SerializeField] public LayerMask m_WalkForwardBlocks;    
    public float moveSpeed = .1f;
    public int rayLength = 5;
    public int avoidRayLength = 4;

    /// <summary>
    /// Cleared after a clockwise turn and set again only once the sweep ray hits something, so the
    /// skull turns once at an edge instead of on every step over open space.
    /// </summary>
    public bool waitingForTrigger = true;
    public bool right;
    public bool down;
    public bool left;
    public bool up;

    public Vector2 sweepDirection;
    public Vector2 avoidDirection;

    public Transform checkPoint;
    // Start is called before the first frame update
    void Start()
    {
        if (!isServer) return;
        // The flags are checked in the order right, down, left, up, so if several are set the
        // first wins. If none is set, the serialized vectors are kept.
        if (right)
        {
            sweepDirection = Vector2.down;
            avoidDirection = Vector2.right;            
        }
        else if (down)
        {
            sweepDirection = Vector2.left;
            avoidDirection = Vector2.down;            
        }
        else if (left)
        {
            sweepDirection = Vector2.up;
            avoidDirection = Vector2.left;            
        }
        else if (up)
        {
            sweepDirection = Vector2.right;
            avoidDirection = Vector2.up;            
        }
    }

    void FixedUpdate()
    {
        if (!isServer) return;
        // Translate works in local space, so after each rotation the same call follows the new
        // heading. The step is moveSpeed units per physics step and is not scaled by time.
        transform.Translate(new Vector2(moveSpeed,0));
        //check blocks around rotated way from sweep direction>>>>>
        RaycastHit2D NoMansLand = Physics2D.Raycast(checkPoint.position, avoidDirection, avoidRayLength, m_WalkForwardBlocks);
        // Something is ahead within avoidRayLength, so the skull turns counterclockwise onto it.
        // For example, moving right (sweep down) becomes moving up with sweepDirection right.
        if (NoMansLand.collider)
        {
            if (right)
            {
                right = false;
                up = true;
                transform.Rotate(new Vector3(0, 0, 90));
                sweepDirection = Vector2.right;
                avoidDirection = Vector2.up;
                // Returning skips the sweep check, so at most one turn happens per physics step.
                return;
            }
            else if (down)
            {
                down = false;
                right = true;
                transform.Rotate(new Vector3(0, 0, 90));
                sweepDirection = Vector2.down;
                avoidDirection = Vector2.right;
                return;
            }
            else if (left)
            {
                left = false;
                down = true;
                transform.Rotate(new Vector3(0, 0, 90));
                sweepDirection = Vector2.left;
                avoidDirection = Vector2.down;
                return;
            }
            else if (up)
            {
                up = false;
                left = true;
                transform.Rotate(new Vector3(0, 0, 90));
                sweepDirection = Vector2.up;
                avoidDirection = Vector2.left;
                return;
            }
        }

        RaycastHit2D Wall = Physics2D.Raycast(checkPoint.position, sweepDirection, rayLength, m_WalkForwardBlocks);
        // No surface lies within rayLength beside the skull, so it has passed an edge and turns
        // clockwise around it. For example, right becomes down with sweepDirection left.
        if (!Wall.collider)
        {            
            if(right && waitingForTrigger == true)
            {
                right = false;
                down = true;
                transform.Rotate(new Vector3(0, 0, -90));
                sweepDirection = Vector2.left;
                avoidDirection = Vector2.down;
                waitingForTrigger = false;
                return;
            }
            else if(down && waitingForTrigger == true)
            {
                down = false;
                left = true;
                transform.Rotate(new Vector3(0, 0, -90));
                sweepDirection = Vector2.up;
                avoidDirection = Vector2.left;
                waitingForTrigger = false;
                return;
            }
            else if(left && waitingForTrigger == true)
            {
                left = false;
                up = true;
                transform.Rotate(new Vector3(0, 0, -90));
                sweepDirection = Vector2.right;
                avoidDirection = Vector2.up;
                waitingForTrigger = false;
                return;
            }
            else if(up && waitingForTrigger == true)
            {
                up = false;
                right = true;
                transform.Rotate(new Vector3(0, 0, -90));
                sweepDirection = Vector2.down;
                avoidDirection = Vector2.right;
                waitingForTrigger = false;
                return;
            }
        }
        else
        {
            waitingForTrigger = true;
        }
        // Drawn only on steps without a turn, because every turn returns before this point.
        Debug.DrawRay(checkPoint.position, avoidDirection * avoidRayLength, Color.blue);
        Debug.DrawRay(checkPoint.position, sweepDirection * rayLength, Color.green);
    }
}
