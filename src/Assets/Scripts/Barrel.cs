/*
 * Rolls a barrel horizontally between walls: probe circles below, left and right of it switch
 * gravity off on the ground and reverse its direction on contact. The sprite is spun to match the
 * direction of travel, and the barrel is destroyed once it falls below y -10.
 */
using UnityEngine;

public class Barrel : MonoBehaviour
{
  public Transform rBound;
    public Transform lBound;
    public Transform gBound;
    public Transform imageToRotate;
    [SerializeField]
    public float k_GroundedRadius = .35f;
    [SerializeField] LayerMask m_WhatIsGround;                          // A mask determining what is ground to the character

    public Rigidbody2D rb;
    public int barrelGravity = 3;

    int currentMoveSpeed;
    public bool movingLeft = true;
    public int movingSpeed = 1;
    public float rotationSpeed = 1f;

    private void Start() 
    {
        // Set to 3 for the first step; FixedUpdate then switches between 0 and barrelGravity.
        rb.gravityScale = 3;

        if(movingLeft) currentMoveSpeed = -movingSpeed;
        else currentMoveSpeed = movingSpeed;
    }

    private void FixedUpdate() 
    {
        // On ground, gravity and vertical speed are both zeroed so the barrel stops falling.
        if(Physics2D.OverlapCircle(gBound.position, k_GroundedRadius, m_WhatIsGround)!= null)
        {
           rb.gravityScale = 0;
           rb.velocity = new Vector2(rb.velocity.x, 0);
        }
        else
        {
          rb.gravityScale = barrelGravity;  
        }

        // A wall at the left probe sends it right and one at the right probe sends it left; if
        // both touch, the right check runs last and it moves left.
        if(Physics2D.OverlapCircle(lBound.position, k_GroundedRadius, m_WhatIsGround)!= null)
        {
            currentMoveSpeed = movingSpeed;
        }

        if(Physics2D.OverlapCircle(rBound.position, k_GroundedRadius, m_WhatIsGround)!= null)
        {
            currentMoveSpeed = -movingSpeed;
        }

        rb.velocity = new Vector2(currentMoveSpeed, rb.velocity.y);

        
        // Moving right spins the image clockwise by rotationSpeed degrees per step, moving left
        // counter-clockwise; at zero speed it does not spin.
        if(currentMoveSpeed > 0)
        {
           imageToRotate.Rotate(new Vector3(0,0,-rotationSpeed));
        }
        else if(currentMoveSpeed < 0)
        {
           imageToRotate.Rotate(new Vector3(0,0,rotationSpeed));
        }

        if(transform.position.y < -10)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Editor-only view of the probes: ground red, left green, right blue.
    /// </summary>
    void OnDrawGizmosSelected() {
        Gizmos.color = (Color.red);
        Gizmos.DrawSphere(gBound.position, k_GroundedRadius);

        Gizmos.color = (Color.green);
        Gizmos.DrawSphere(lBound.position, k_GroundedRadius);

        Gizmos.color = (Color.blue);
        Gizmos.DrawSphere(rBound.position, k_GroundedRadius);
    }
}
