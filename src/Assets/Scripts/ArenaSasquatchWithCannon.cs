/*
 * Moves a cannon-carrying sasquatch: optional parachute drop, then it faces the nearest player and
 * walks toward it until a player is inside its sensor trigger, where it stands still.
 * playersInRange is kept by ArenaSasquatchSensor, and closest, m_Grounded and playersInRange are
 * read by ArenaProjectileLauncher to decide when to fire. Facing is updated every step, even while
 * falling.
 */
using UnityEngine;

public class ArenaSasquatchWithCannon : MonoBehaviour
{
    [SerializeField]
    public Objects objects;

    public int moveSpeed = 5;

    public int dropSpeed = 10;

    [SerializeField] 
    LayerMask m_WhatIsGround;

    [HideInInspector]
    public GameObject closest;
    [HideInInspector]
    public bool m_Grounded;           
    const float k_GroundedRadius = .2f; 
    [HideInInspector] public int direction;
    /// <summary>
    /// Number of players inside the sensor; raised and lowered by ArenaSasquatchSensor.
    /// </summary>
    [HideInInspector] public int playersInRange;
   
    float parachuteStopY;
   
    bool parachuting;
    public bool startParachuting; //toggled by other script

    void Start()
    {
        // Same drop setup as the other arena enemies: hitboxes on layer 16 while falling, stop
        // height 57, 42 or 27 chosen with equal chance.
        if (startParachuting)
        {
            parachuting = true;
            objects.headHitbox.layer = 16;
            objects.bodyHitbox.layer = 16;

            int x = Random.Range(0,3);
            if(x == 2) parachuteStopY = 57;
            if(x == 1) parachuteStopY = 42;
            if(x == 0) parachuteStopY = 27;
        }
        else
        {
            parachuting = false;
        }
    }

    private void FixedUpdate()
    {
        //Ground check
        m_Grounded = false;

        // Ground check runs first so walking and the launcher see this step's value.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
                m_Grounded = true;
        }

        // With no players, closest keeps its previous value.
        FindClosestEnemy();
        
        if(closest != null)
        {
            //which direction do we have e, look at player
            Vector3 directionAnim = closest.transform.position - transform.position;
            directionAnim.Normalize();
        
            // x exactly 0 counts as right: FacingLeft false and direction 1.
            if(directionAnim.x >= 0)
            {
               objects.m_Anim.SetBool("FacingLeft", false);
               direction = 1;
            } 

            if(directionAnim.x < 0) 
            {
                objects.m_Anim.SetBool("FacingLeft", true);
                direction = -1;

            }
        }

        // Walks only when grounded with nobody in range; in the air horizontal velocity is left as
        // it was.
        if(playersInRange < 1 && m_Grounded && !parachuting)
        {
            objects.rb.velocity = new Vector2(direction * moveSpeed, objects.rb.velocity.y);
        }

        // Any player in range stops horizontal movement, grounded or not.
        if(playersInRange > 0 && !parachuting)
        {
            objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
        }

        if(parachuting)
        {
            // Descent overrides both axes until the stop height, then the hitboxes return to layer
            // 11.
            objects.rb.velocity = new Vector2(0f, -dropSpeed);

            if(transform.position.y <= parachuteStopY) {
                objects.headHitbox.layer = 11;
                objects.bodyHitbox.layer = 11;
                parachuting = false;
            }
        }
    }

    GameObject FindClosestEnemy() {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos) {
            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance) {
                closest = go;
                distance = curDistance;
            }
        }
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
    }

}
