/*
 * Optionally drifts at startingSpeed until startMoveTime has passed, then homes on the
 * Player-tagged object; on reaching its x position it grants qi or one health through
 * PlatformerCharacter2D and destroys itself.
 */
using UnityEngine;

/// <summary>
/// Moves like a coin
/// </summary>
public class GainParticle : MonoBehaviour
{
    public Transform target;
    private float moveNow;
    public float moveSpeed = 30f;
    public float startMoveTime = 1f;

    [Header("floating")]
    public bool floatBeforeMove;
    /// <summary>
    /// No floatting if 0 starting speed
    /// </summary>
    [HideInInspector]
    public Vector2 startingSpeed;

    public bool qi;
    public bool health;

    private void Awake()
    {
        // Homing starts startMoveTime seconds after spawn; before that the particle only moves
        // when floatBeforeMove is set.
        moveNow = Time.time + startMoveTime;

        if (GameObject.FindGameObjectWithTag("Player") != null) {
            target = GameObject.FindGameObjectWithTag("Player").transform;
        }     
    }

    private void FixedUpdate()
    {
        if (target == null)
        {
            // With no player to home on, the particle removes itself instead of waiting.
            Destroy(this.gameObject);
            return;
        }

        if (floatBeforeMove && Time.time < moveNow)
        {
            transform.Translate(startingSpeed * Time.fixedDeltaTime);
        }

        if (Time.time > moveNow)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.fixedDeltaTime);
        }

        // Only the x coordinate is compared, so the reward fires once MoveTowards brings x level
        // with the target's.
        if (transform.position.x == target.position.x)
        {
            if (qi)
            {
                target.GetComponent<PlatformerCharacter2D>().QiGainParticle();
            }
            else if (health)
            {
                target.GetComponent<PlatformerCharacter2D>().stats.GainHealth(1);
            }
            Destroy(this.gameObject);
        }
    }
}
