/*
 * Triggers a swing animation whenever any collider on the chosen layers, other than this object,
 * lies within swingRadius of SwingCheck. After a swing, a coroutine blocks further swings for
 * three seconds.
 */
using System.Collections;
using UnityEngine;

public class EnemySwing : MonoBehaviour
{
    public Animator m_Anim;
    public Transform SwingCheck;
    public float swingRadius = 1f;
    [SerializeField] LayerMask whatToSwingAt;
    private bool canSwing = true;

    void FixedUpdate()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(SwingCheck.position, swingRadius, whatToSwingAt);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject && canSwing)
            {
                m_Anim.SetTrigger("swing");
                StartCoroutine("justSwung");
            }
        }
    }

    IEnumerator justSwung()
    {
        canSwing = false;
        yield return new WaitForSeconds(3);
        canSwing = true;
    }

    /// <summary>
    /// Draws the detection circle in the editor when the object is selected, which helps when
    /// tuning swingRadius.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(SwingCheck.position, swingRadius);
    }
}
