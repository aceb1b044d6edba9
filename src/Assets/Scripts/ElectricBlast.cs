/*
 * Steers a projectile that crawls along walls. Each physics step it faces and moves along
 * whichever of the four direction flags is set. It then casts one ray ahead against stopBlocks and
 * one to each side against m_WalkForwardBlocks, all from checkPoint. Once the forward ray has hit
 * once, the side rays record which side last had a wall, and the flags are swapped to turn away
 * from that wall when blocked ahead, or to wrap round its corner when both sides open up. The
 * blast is destroyed whenever the shared camera is panning.
 */
using UnityEngine;

public class ElectricBlast : MonoBehaviour
{
    /// <summary>
    /// Distance moved along the local x axis on every physics step; it is not scaled by
    /// Time.deltaTime, so the speed per second depends on the fixed timestep.
    /// </summary>
    public float moveSpeed = 0.1f;
    public float rayLength = 0.5f;
    public float avoidRayLength = 0.5f;
    [SerializeField]
    public LayerMask m_WalkForwardBlocks;
    [SerializeField]
    public LayerMask stopBlocks;
    /// <summary>
    /// Heading flags. Turns clear all four with ResetDirection before setting one; if several are
    /// set in the Inspector, down wins, then right, left and up.
    /// </summary>
    public bool right;
    public bool down;
    public bool left;
    public bool up;
    /// <summary>
    /// Which side last had a wall, named by world direction; each turn clears them, and they
    /// otherwise persist across steps where neither side ray hits.
    /// </summary>
    public bool rightSwept = false;
    public bool downSwept = false;
    public bool leftSwept = false;
    public bool upSwept = false;
    /// <summary>
    /// Per heading, avoidDirection is the travel direction, sweepDirection the side 90 degrees
    /// counter-clockwise of it and sweepDirection2 the clockwise side; for example heading down
    /// gives right and left.
    /// </summary>
    public Vector2 sweepDirection;
    public Vector2 sweepDirection2;
    public Vector2 avoidDirection;
    public Transform checkPoint;
    /// <summary>
    /// When true, two open-space turns less than 0.1 seconds apart set breakLoop and end all
    /// steering.
    /// </summary>
    public bool breakFuze = true;
    /// <summary>
    /// Latches true on the first forward hit; until then the blast flies straight with no
    /// side-following.
    /// </summary>
    bool contactMade;
    /// <summary>
    /// Once set it is never cleared here: steering stops and the blast keeps translating along its
    /// last heading.
    /// </summary>
    bool breakLoop;
    /// <summary>
    /// Time before which a further open-space turn counts as looping.
    /// </summary>
    float breakLoopTime;

    PublicCamera pubCam;

    void Start()
    {
        if (PublicCamera.instance != null)
        {
            pubCam = PublicCamera.instance;
        }
        else Debug.LogError("pub cam is missing");
        // Orients the sprite and ray directions from the heading chosen before Start; the same
        // mapping is repeated every step in FixedUpdate so a turn takes effect on the next step.
        if (down)
        {            
            avoidDirection = Vector2.down;
            sweepDirection = Vector2.right;
            sweepDirection2 = Vector2.left;
            transform.rotation = Quaternion.Euler(0, 0, -90);
        }
        else if (right)
        {           
            avoidDirection = Vector2.right;
            sweepDirection = Vector2.up;
            sweepDirection2 = Vector2.down;
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (left)
        {
            avoidDirection = Vector2.left;
            sweepDirection = Vector2.down;
            sweepDirection2 = Vector2.up;
            transform.rotation = Quaternion.Euler(0, 0, 180);
        }
        else if (up)
        {
            avoidDirection = Vector2.up;
            sweepDirection = Vector2.left;
            sweepDirection2 = Vector2.right;
            transform.rotation = Quaternion.Euler(0, 0, 90);
        }
        
    }
    /// <summary>
    /// Clears every heading so the caller can set exactly one.
    /// </summary>
    void ResetDirection()
    {
        right = false;
        up = false;
        left = false;
        down = false;
    }
    /// <summary>
    /// Clears the recorded wall side; called before recording a new side and on every turn.
    /// </summary>
    void ResetSweepStatus()
    {
        leftSwept = false;
        upSwept = false;
        rightSwept = false;
        downSwept = false;
    }
    void FixedUpdate()
    {
        // Destroy is deferred to the end of the frame, so the rest of this step still runs.
        if (pubCam.panning)
        {
            Destroy(gameObject);
        }
        // Re-applies the mapping each step, picking up any heading changed by the previous step's
        // turn.
        if (down)
        {
            avoidDirection = Vector2.down;
            sweepDirection = Vector2.right;
            sweepDirection2 = Vector2.left;
            transform.rotation = Quaternion.Euler(0, 0, -90);
        }
        else if (right)
        {
            avoidDirection = Vector2.right;
            sweepDirection = Vector2.up;
            sweepDirection2 = Vector2.down;
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (left)
        {
            avoidDirection = Vector2.left;
            sweepDirection = Vector2.down;
            sweepDirection2 = Vector2.up;
            transform.rotation = Quaternion.Euler(0, 0, 180);
        }
        else if (up)
        {
            avoidDirection = Vector2.up;
            sweepDirection = Vector2.left;
            sweepDirection2 = Vector2.right;
            transform.rotation = Quaternion.Euler(0, 0, 90);
        }
        // Moves along local x, which the rotation above points along the heading: right is 0
        // degrees, up 90, left 180, down -90.
        transform.Translate(new Vector2(moveSpeed, 0));

        // Movement continues after the loop guard trips; only the raycasts and turns are skipped.
        if (breakLoop) return;

        //avoid ray
        RaycastHit2D avoidRay = Physics2D.Raycast(checkPoint.position, avoidDirection, avoidRayLength, stopBlocks);
        // look sides for options
        RaycastHit2D sideGoodRay = Physics2D.Raycast(checkPoint.position, sweepDirection, rayLength, m_WalkForwardBlocks);
        RaycastHit2D sideBadRay = Physics2D.Raycast(checkPoint.position, sweepDirection2, rayLength, m_WalkForwardBlocks);
        
        // The latch is never reset, so after the first obstacle the side logic runs every step
        // even when nothing is ahead.
        if (avoidRay)
        {
            contactMade = true;
        }
        if (contactMade)
        {
            // The four heading branches share one pattern; the comments here use heading down as
            // the example.
            if (down)
            {
                // sweepDirection is checked first, so if there are walls on both sides the right
                // one is recorded.
                if (sideGoodRay)
                {
                    ResetSweepStatus();
                    rightSwept = true;
                }
                else if (sideBadRay)
                {
                    ResetSweepStatus();
                    leftSwept = true;
                }
                // Blocked ahead: turn away from the recorded wall, so a wall on the right means
                // turn left; with no recorded wall, turn right.
                if (avoidRay)
                {
                    if (rightSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        left = true;
                        return;
                    }
                    else if (leftSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        right = true;
                        return;
                    }
                    else
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        right = true;
                        return;
                    }          
                }
                else if (!sideGoodRay && !sideBadRay)
                {
                    // No wall ahead or to either side, as happens just past a wall's end; this
                    // block detects repeated turns in open space.
                    if (breakFuze)
                    {
                        // If the previous open-space turn was under 0.1 s ago, say at 5.00 s and
                        // again at 5.02 s, the guard trips.
                        if(Time.time < breakLoopTime)
                        {
                            breakLoop = true;
                        }
                        breakLoopTime = Time.time + 0.1F;

                    }
                    // Turn toward the side where the wall was last seen, wrapping round its
                    // corner. The flags are cleared, so if the next step again finds open space it
                    // takes the default turn below, which is what the breakFuze guard catches.
                    if (rightSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        right = true;
                        return;
                    }
                    else
                    {
                        // Default open-space turn when no wall was recorded on the right.
                        ResetSweepStatus();
                        ResetDirection();
                        left = true;
                        return;
                    }              
                }
                // Neither blocked ahead nor open on both sides: keep the heading; only the
                // recorded side may change.
                return;
            }
            else if (right)
            {                
                // Heading right: up is the first side checked and down the second; the rules are
                // the same as for heading down.
                if (sideGoodRay)
                {
                    ResetSweepStatus();
                    upSwept = true;
                }
                else if (sideBadRay)
                {
                    ResetSweepStatus();
                    downSwept = true;
                }
                if (avoidRay)
                {
                    if (upSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        down = true;
                        return;
                    }
                    else if (downSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        up = true;
                        return;
                    }
                    else
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        up = true;
                        return;
                    }
                }
                else if (!sideGoodRay && !sideBadRay)
                {
                    if (breakFuze)
                    {
                        if(Time.time < breakLoopTime)
                        {
                            breakLoop = true;
                        }
                        breakLoopTime = Time.time + 0.1F;

                    }
                    if (upSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        up = true;
                        return;
                    }
                    else
                    {                        
                        ResetSweepStatus();
                        ResetDirection();
                        down = true;
                        return;
                    }                  
                }
                return;
            }
            else if (left)
            {
                
                // Heading left: down is checked first, up second.
                if (sideGoodRay)
                {
                    ResetSweepStatus();
                    downSwept = true;
                }
                else if (sideBadRay)
                {
                    ResetSweepStatus();
                    upSwept = true;
                }
                if (avoidRay)
                {
                    if (downSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        up = true;
                        return;
                    }
                    else if (upSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        down = true;
                        return;
                    }
                    else
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        down = true;
                        return;
                    }
                }
                else if (!sideGoodRay && !sideBadRay)
                {
                    if (breakFuze)
                    {
                        if (Time.time < breakLoopTime)
                        {
                            breakLoop = true;
                        }
                        breakLoopTime = Time.time + 0.1F;

                    }
                    if (downSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        down = true;
                        return;
                    }
                    else
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        up = true;
                        return;
                    }                  
                }
                return;
            }
            else if (up)
            {
                
                // Heading up: left is checked first, right second.
                if (sideGoodRay)
                {
                    ResetSweepStatus();
                    leftSwept = true;
                }
                else if (sideBadRay)
                {
                    ResetSweepStatus();
                    rightSwept = true;
                }
                if (avoidRay)
                {
                    if (leftSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        right = true;
                        return;
                    }
                    else if (rightSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        left = true;
                        return;
                    }
                    else
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        left = true;
                        return;
                    }
                }
                else if (!sideGoodRay && !sideBadRay)
                {
                    if (breakFuze)
                    {
                        if (Time.time < breakLoopTime)
                        {
                            breakLoop = true;
                        }
                        breakLoopTime = Time.time + 0.1F;

                    }
                    if (leftSwept)
                    {
                        ResetSweepStatus();
                        ResetDirection();
                        left = true;
                        return;
                    }
                    else
                    {                        
                        ResetSweepStatus();
                        ResetDirection();
                        right = true;
                        return;
                    }                    
                }
                return;
            }
        }
    }
    /// <summary>
    /// Editor-only view of the three rays: blue ahead, green for sweepDirection, yellow for
    /// sweepDirection2.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawRay(checkPoint.position, avoidDirection * avoidRayLength);
        Gizmos.color = Color.green;
        Gizmos.DrawRay(checkPoint.position, sweepDirection * rayLength);
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(checkPoint.position, sweepDirection2 * rayLength);
    }
}
