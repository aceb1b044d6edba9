/*
 * Drives a ground-walking boss that patrols back and forth and swings a slash projectile at the
 * closest player. Each physics step it checks for ground, reverses at ledges found by the active
 * side checker, and sets horizontal velocity unless a slash is running. It also faces the closest
 * player and starts a slash when that player is in sight. The Slash and JustSpawned coroutines
 * share slashReady and slashing with FixedUpdate: slashReady gates starting a slash, and slashing
 * freezes horizontal movement.
 */
using UnityEngine;
public class SasquatchGuanDao : MonoBehaviour
{    
    public int moveSpeed = 10;

    public float k_GroundedRadius = .2f; 

    public float slashWindTime = .75f;
    public float slashAwayTime = .1667f;
    public int slashPauseMin = 2;
    public int slashPauseMax = 5;

    public int sightRange = 55;

    [SerializeField] public Objects objects;

    private AudioManager audioManager;

    

    private int direction;

    private bool m_Grounded; 

    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] private LayerMask m_WalkForwardBlocks; 
    [SerializeField] private LayerMask m_WhatCanSee;

    private bool slashing;
    public string slashSound;
    /// <summary>
    /// Stays false until JustSpawned or the end of a Slash cooldown sets it, so no slash starts
    /// right after spawning.
    /// </summary>
    private bool slashReady;

    void Start()
    {
        audioManager = AudioManager.instance;

        objects.guanDaoParticle.Stop();
        StartCoroutine("JustSpawned");
        slashing = false;

        direction = 1;
        objects.m_Anim.SetBool("FacingLeft", true);

    }

    void FixedUpdate()
    {        
        m_Grounded = false;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            // Any ground-layer collider inside the circle counts, except one on this object
            // itself.
            if (colliders[i].gameObject != gameObject)
            {
                m_Grounded = true;
            }
        }

        {
            // Only the active checker's ray matters. When its 2-unit downward ray finds no block,
            // walking reverses and the other side's checker takes over. For example, walking right
            // (1) with nothing below rGChecker gives direction -1 and activates lGChecker.
            RaycastHit2D lookRight = Physics2D.Raycast(objects.rGChecker.position, Vector2.down, 2, m_WalkForwardBlocks);
            if (!lookRight.collider && objects.rGChecker.gameObject.activeSelf)
            {
                direction = -1;
                objects.m_Anim.SetInteger("MoveDir", direction);
                objects.lGChecker.gameObject.SetActive(true);
                objects.rGChecker.gameObject.SetActive(false);
            }

            // This runs in the same step, so a freshly activated lGChecker with no ground below it
            // sends the boss straight back to direction 1.
            RaycastHit2D lookLeft = Physics2D.Raycast(objects.lGChecker.position, Vector2.down, 2, m_WalkForwardBlocks);
            if (!lookLeft.collider && objects.lGChecker.gameObject.activeSelf)
            {
                direction = 1;
                objects.m_Anim.SetInteger("MoveDir", direction);
                objects.rGChecker.gameObject.SetActive(true);
                objects.lGChecker.gameObject.SetActive(false);
            }

            Debug.DrawRay(objects.rGChecker.position, Vector2.down * 2, Color.red);
            Debug.DrawRay(objects.lGChecker.position, Vector2.down * 2, Color.red);

            // While slashing, the boss stops horizontally but keeps its vertical velocity, so it
            // can still fall.
            if (slashing)
            {
                objects.rb.velocity = new Vector3(0, objects.rb.velocity.y, 0);
            }
            else
            {
                objects.rb.velocity = new Vector3(direction * moveSpeed, objects.rb.velocity.y, 0);
            }
            

            if (objects.findClosest.closestPlayer != null)
            {
                //FIND DIRECTION TO ENEMY
                Vector3 diff = objects.findClosest.closestPlayer.transform.position - transform.position;
                // The unnormalized offset serves only as a direction. The ray reports the first
                // collider on m_WhatCanSee within sightRange, so anything in front of the player
                // blocks sight.
                RaycastHit2D SeePlayer = Physics2D.Raycast(transform.position, diff, sightRange, m_WhatCanSee);
                diff.Normalize();
                float rot_z2 = Mathf.Atan2(diff.y, diff.x);

                //Determine facing direction
                Vector3 pushDir = objects.findClosest.closestPlayer.transform.position - transform.position;
                pushDir.Normalize();
                if (pushDir.x >= 0)
                {
                    objects.m_Anim.SetBool("FacingLeft", false);
                }
                if (pushDir.x < 0)
                {
                    objects.m_Anim.SetBool("FacingLeft", true);
                }
                if (SeePlayer && SeePlayer.transform.CompareTag("Player") && slashReady && m_Grounded)
                {
                    // Slash clears slashReady immediately, so later steps cannot start a second
                    // coroutine while this one runs.
                    StartCoroutine("Slash");
                }
            }
        }
    }

    private System.Collections.IEnumerator Slash()
    {
        audioManager.PlaySound(slashSound);

        slashReady = false;
        objects.m_Anim.SetTrigger("Attack");
        slashing = true;

        // The slash projectile appears only after the wind-up, and walking resumes slashAwayTime
        // later.
        yield return new WaitForSeconds(slashWindTime);
        Instantiate(objects.sasSlash, objects.graphic.position, objects.graphic.rotation);

        yield return new WaitForSeconds(slashAwayTime);
        slashing = false;

        // The int overload of Random.Range excludes its maximum, so adding 1 gives a whole-second
        // pause from slashPauseMin to slashPauseMax inclusive: 2 to 5 seconds with the defaults.
        yield return new WaitForSeconds(Random.Range(slashPauseMin, slashPauseMax + 1));
        slashReady = true;
    }

    private System.Collections.IEnumerator JustSpawned()
    {

        yield return new WaitForSeconds(Random.Range(slashPauseMin, slashPauseMax + 1));
        slashReady = true;
    }

    public void SlashParticle()
    {
        objects.guanDaoParticle.Play();
    }   
    [System.Serializable]
    public class Objects
    {
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;
        public FindClosest findClosest;

        public Transform rGChecker;
        public Transform lGChecker;
        public Transform sasSlash;
        public Transform graphic;
        public ParticleSystem guanDaoParticle;
    }
}
