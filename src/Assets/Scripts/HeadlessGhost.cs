using UnityEngine;

public class HeadlessGhost : MonoBehaviour
{
    [SerializeField]
    public Objects objects;
    [SerializeField] LayerMask m_WhatIsGround;
    [SerializeField] LayerMask m_WhatCanSee;
    public int sightRange = 60;

    public float moveSpeed;
    [HideInInspector]
    public GameObject closest;

    [HideInInspector]
    public bool m_Grounded;
    const float k_GroundedRadius = .2f;

    [HideInInspector]
    public bool faceLeft;

    Vector2 ogHeadPosition;

    float nextThrowTime;
    public int timeBetweenThrows;


    void Start()
    {
        ogHeadPosition = objects.headHitbox.transform.position;
    }


    void FixedUpdate()
    {

        // The return value is ignored. The call works by setting the closest field.
        FindClosestEnemy();

        if (closest != null)
        {
            // The ray is limited to sightRange and stops at the first collider on m_WhatCanSee.
            // Anything on that mask in front of the player therefore blocks sight.
            RaycastHit2D hit = Physics2D.Raycast(objects.sightLine.position, closest.transform.position - objects.sightLine.position, sightRange, m_WhatCanSee);
            Debug.DrawRay(objects.sightLine.position, closest.transform.position - objects.sightLine.position, Color.green);

            // A throw only happens when the first thing hit is tagged Player.
            if (hit && hit.transform.GetComponent<Collider2D>().CompareTag("Player"))
            {
                // When x positions are equal, neither branch runs and facing stays unchanged.
                if (closest.transform.position.x > this.transform.position.x)
                {
                    objects.m_Anim.SetBool("FaceLeft", false);
                }

                if (closest.transform.position.x < this.transform.position.x)
                {
                    objects.m_Anim.SetBool("FaceLeft", true);
                }

                // There is at most one throw every timeBetweenThrows seconds. The first throw can
                // happen as soon as the player is visible, because nextThrowTime starts at 0.
                if (Time.time > nextThrowTime)
                {
                    objects.m_Anim.SetTrigger("ThrowHead");
                    nextThrowTime = Time.time + timeBetweenThrows;
                }
            }
        }

        // Check for ground with overlap
        m_Grounded = false;
        // The ghost is grounded if any collider other than itself lies within 0.2 units of the
        // ground check.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
            {
                m_Grounded = true;
            }
        }
        
        objects.m_Anim.SetBool("Ground", m_Grounded);
    }

    /// <summary>
    /// closest is a field and is never reset. With no Player-tagged objects found, the previous
    /// value is returned unchanged.
    /// </summary>
    GameObject FindClosestEnemy()
    {
        // FindGameObjectsWithTag returns an array of game objects.
        // c.f. http://docs.unity3d.com/ScriptReference/GameObject.FindGameObjectsWithTag.html
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");

        // Initialise our smallest distance to be infinity, so that the first item in our array becomes the closest for now
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;

        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            // Squared distance avoids a square root and gives the same ordering. For example, 3
            // and 4 compare the same as 9 and 16.
            float curDistance = diff.sqrMagnitude;
            // find out if the distance to the currently iterated item is shorter than our current
            if (curDistance < distance)
            {
                // set the closest item to the currently iterated item
                closest = go;
                // and set the distance to the currently iterated item, so we can get an even closer item
                distance = curDistance;
            }
        }

        // finally we return the closest item from greedy method

        return closest;
    }

    [System.Serializable]
    public class Objects
    {
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;

        public GameObject headHitbox;
        public GameObject bodyHitbox;

        public Transform sightLine;
    }
}
