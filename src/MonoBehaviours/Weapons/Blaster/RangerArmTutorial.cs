/*
 * Aims an enemy arm at the closest player and fires a bullet whenever that player is in direct
 * line of sight and a shot is loaded. Update picks the target and sets the arm's pose. The
 * Shooting and JustSpawned coroutines drive the wind-up, firing, cooldown and reload through the
 * shooting and bulletLoaded flags.
 */
using UnityEngine;

public class RangerArmTutorial : MonoBehaviour
{
    public int rotationOffset;    
    [HideInInspector] public GameObject closest;
    
    public int shootPause = 3;
    
    public GameObject BulletPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;

    public Animator m_Anim;
    public Transform rifler;

    public Transform sightLine;
    public int sightRange;

    private AudioManager audioManager;

    [Header("Sounds")]
    public string weaponShootSound = "RangerShot";
    public string weaponRdySound = "EnemyGunRdy1";

    [SerializeField] private LayerMask m_WhatCanSee;

    /// <summary>
    /// Cleared when a Shooting cycle starts and set when its cooldown ends, so only one cycle runs
    /// at a time.
    /// </summary>
    [HideInInspector] public bool bulletLoaded;
    private bool shooting;

    public float shootWindTime = 1;
    public float putGunAwayTime = 1;

    public float restingArmAngle = -102;

    void Start()
    {
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }

        bulletLoaded = false;
        shooting = false;
        StartCoroutine("JustSpawned");

        m_Anim.SetInteger("Direction", -1);
    }
            void Update()
            {
        FindClosestEnemy();
        if (closest != null)
                {
            // The ray stops at the first collider on m_WhatCanSee within sightRange, so a wall
            // between the arm and the player counts as no sight.
            RaycastHit2D SeePlayer = Physics2D.Raycast(sightLine.position, closest.transform.position - sightLine.position, sightRange, m_WhatCanSee);
            if (SeePlayer)
                    {
                if (SeePlayer.transform.CompareTag("Player"))
                {                    
                   
                    // While shooting, the arm is held in the firing pose; otherwise it rests at
                    // restingArmAngle.
                    if (shooting)
                    {
                        transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                    }
                    else
                    {
                        transform.rotation = Quaternion.Euler(180f, 0f, -restingArmAngle);
                    }

                    if (bulletLoaded == true)
                    {
                        // Once started, the cycle runs to the end even if the player leaves sight.
                        StartCoroutine("Shooting");
                    }
                }
                else
                {
                    if (shooting)
                    {
                        transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                        return;
                    }
                    transform.rotation = Quaternion.Euler(180f, 0f, -restingArmAngle);
                }
            }
            else
            {
                if (shooting)
                {
                    transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                    return;
                }
                transform.rotation = Quaternion.Euler(180f, 0f, -restingArmAngle);
            }
        }  
    }

    GameObject FindClosestEnemy()
    {
        GameObject[] gos;
        gos = GameObject.FindGameObjectsWithTag("Player");
    
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in gos)
        {
            Vector3 diff = go.transform.position - position;
            // Squared distances order the same way as true distances and avoid a square root.
            float curDistance = diff.sqrMagnitude;
            if (curDistance < distance)
            {
                closest = go;
                distance = curDistance;
            }
        }
        return closest;
    }
    
    private System.Collections.IEnumerator Shooting()
    {
        audioManager.PlaySound(weaponRdySound);
        bulletLoaded = false;
        shooting = true;

        yield return new WaitForSeconds(shootWindTime);
        audioManager.PlaySound(weaponShootSound);
            
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);
        m_Anim.SetTrigger("Shoot");

        yield return new WaitForSeconds(putGunAwayTime);
        shooting = false;

        // With the defaults a cycle takes 1 + 1 + 3 = 5 seconds, so a player who stays visible is
        // shot about every 5 seconds.
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }
    private System.Collections.IEnumerator JustSpawned()
    {
        
        // The first shot can start only shootPause seconds after spawning.
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }
}
