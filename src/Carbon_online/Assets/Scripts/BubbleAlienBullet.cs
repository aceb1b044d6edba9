/*
 * Moves a bouncing bullet within four edge probes, using random speeds that flip direction
 * whenever a probe touches the bounce layers. Start sets the horizontal direction from startLeft
 * and a random vertical one. FixedUpdate then reapplies the current speeds as velocity each
 * physics step, and destroys the bullet if the camera starts panning.
 */
using UnityEngine;

public class BubbleAlienBullet : MonoBehaviour
{
    public float maxSpeed = 0.1f;
    public float minSpeed = 0.05f;

    [SerializeField]

    private float k_GroundedRadius = 0.35f;

    [SerializeField]
    private Animator m_Anim;

    [SerializeField]
    private Rigidbody2D rb;

    [SerializeField]
    private Transform rightBound;

    [SerializeField]
    private Transform leftBound;

    [SerializeField]
    private Transform upBound;

    [SerializeField]
    private Transform downBound;

    [SerializeField]
    private LayerMask m_WhatToBounce;

    public bool startLeft = true;

    private float xMove;
    private float yMove;

    void Start()
    {
        if (startLeft)
        {
            // Float Random.Range includes both ends, and the extra 1 widens the range past
            // maxSpeed. With the defaults, x is drawn from -1.1 to -0.05 for a left start and from
            // 0.05 to 1.1 otherwise.
            xMove = Random.Range(-maxSpeed - 1f, -minSpeed);

        }
        else
        {
            xMove = Random.Range(minSpeed, maxSpeed + 1f);
        }

        if (Random.Range(0, 2) == 0)
        {
            yMove = Random.Range(-maxSpeed - 1f, -minSpeed);
        }
        else
        {
            yMove = Random.Range(minSpeed, maxSpeed + 1f);
        }

    }

    void FixedUpdate()
    {

        if (PublicCamera.instance != null && PublicCamera.instance.panning)
        {
            // Any bullet still alive when the camera pans is removed instead of being carried
            // along.
            Destroy(gameObject);
            return;
        }

        // A touching probe sends the bullet away from that side. When opposite probes both touch,
        // the later check overrides the earlier one.
        Collider2D[] collidersRight = Physics2D.OverlapCircleAll(rightBound.position, k_GroundedRadius, m_WhatToBounce);
        for (int i = 0; i < collidersRight.Length; i++)
        {
            if (collidersRight[i].gameObject != gameObject)
            {
                m_Anim.SetTrigger("XBump");
                xMove = Random.Range(-maxSpeed - 1f, -minSpeed);
            }
        }

        Collider2D[] collidersLeft = Physics2D.OverlapCircleAll(leftBound.position, k_GroundedRadius, m_WhatToBounce);
        for (int i = 0; i < collidersLeft.Length; i++)
        {
            if (collidersLeft[i].gameObject != gameObject)
            {
                m_Anim.SetTrigger("XBump");
                xMove = Random.Range(minSpeed, maxSpeed + 1f);
            }
        }

        Collider2D[] collidersUp = Physics2D.OverlapCircleAll(upBound.position, k_GroundedRadius, m_WhatToBounce);
        for (int i = 0; i < collidersUp.Length; i++)
        {
            if (collidersUp[i].gameObject != gameObject)
            {
                m_Anim.SetTrigger("YBump");
                yMove = Random.Range(-maxSpeed - 1f, -minSpeed);
            }
        }

        Collider2D[] collidersDown = Physics2D.OverlapCircleAll(downBound.position, k_GroundedRadius, m_WhatToBounce);
        for (int i = 0; i < collidersDown.Length; i++)
        {
            if (collidersDown[i].gameObject != gameObject)
            {
                m_Anim.SetTrigger("YBump");
                yMove = Random.Range(minSpeed, maxSpeed + 1f);
            }
        }

        // Acts as a floor at y = -3 that always sends the bullet upward, whatever the probes
        // found.
        if (downBound.position.y <= -3)
        {
            m_Anim.SetTrigger("YBump");
            yMove = Random.Range(minSpeed, maxSpeed + 1f);
        }

        rb.velocity = new Vector2(xMove, yMove);
    }
}
