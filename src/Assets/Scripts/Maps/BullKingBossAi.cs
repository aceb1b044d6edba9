/*
 * Runs a networked boss that walks a set distance, then keeps walking while it picks random
 * attacks, spawns level chunks ahead of itself and updates player respawn points. Every client
 * sets up the boss name on the UI, but Start and FixedUpdate return early off the server, so
 * movement, attacks and battle start are decided only there. Each attack coroutine sets nextAttack
 * when it finishes, and FixedUpdate waits for that time before choosing the next attack. Facing
 * comes from the graphic's rotation: 180° about Y means moving left, any other rotation means
 * moving right.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;

public class BullKingBossAi : NetworkBehaviour
{
    /// <summary>
    /// Awake keeps the newest boss here and destroys the GameObject of any earlier one.
    /// </summary>
    public static BullKingBossAi instance;

    public string nameOfBoss = "Ox Head";
    public int walkTimer = 5;
    public int distToWalk = 20;
    public int gapsBetweenMiniZones = 20;

    [Header("Bonk Head")]
    public int bonkTime = 5;
    public float bonkRecoverTime = .2f;
    public int bonkHeadDamage = 200;

    private Rigidbody2D rb;
    private GameObject uiOverlay;
    public Enemy enemyScript;
    public HeadDamaged headDamObj;
    public GameObject skullPortal;
    public GameObject laserBlast;
    public GameObject circleLaser;
    Transform bossHPObj;
    public Transform bulletPoint;
    public Transform graphic;
    public Transform[] portalPoints;
    public GameObject[] miniZones;
    public ParticleSystem blastTelegraph;
    public ParticleSystem portalTelegraph;
    public AudioSource fireSound;

    [Header("Laser")]
    public int timeBetweenAttacks = 3;
    public int shotsPerLaserBurst = 3;
    public float timeBetweenLaserShot = 1f;

    public int moveSpeed = 0;
    float ogSpotX;
    float stopOnSpotX;
    AudioManager audioManager;
    public FindClosest findClosest;
    Animator anim;
    bool walking = false;
    bool battleStart = false;

    [Header("Death")]
    public float deathFallSpeed;

    float nextAttack;
    float camDistFromBoss;
    public float nextMiniZoneSpotX;
    float laserStartPoint;
    public Transform lastReset;

    public AccordionCamera accordionCam;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            if (instance != this)
            {
                Destroy(instance.gameObject);
            }
            instance = this;
        }

        if (AccordionCamera.instance != null)
        {
            accordionCam = AccordionCamera.instance;
        }

        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    void LaserBlast()
    {
        // Fires at the current laserStartPoint on a fixed floor height; LaserBurst moves that
        // point between calls.
        Instantiate(laserBlast, new Vector2(laserStartPoint, -9.22f), transform.rotation);
    }

    IEnumerator CircleLaser()
    {
        anim.SetBool("LaserOn", true);
        blastTelegraph.Play();
        FireSoundOn();
        yield return new WaitForSeconds(.8f);

        GameObject newCircle = Instantiate(circleLaser, bulletPoint.position, transform.rotation);
        newCircle.GetComponent<BullKingAttack2>().bulletPoint = bulletPoint;
        // The integer overload excludes its upper bound and returns 0 or 1, so about half the
        // circles spin the other way.
        if (Random.Range(0, 2) == 0)
        {
            newCircle.GetComponent<BullKingAttack2>().rotationSpeed *= -1f;
        }
        yield return new WaitForSeconds(6f);


        blastTelegraph.Stop();
        FireSoundOff();

        anim.SetBool("LaserOn", false);
        // Waits timeBetweenAttacks after roughly 6.8 seconds of wind-up and firing.
        nextAttack = Time.time + timeBetweenAttacks;
    }


    void Attack()
    {
        // This gives 0 to 3: 0 is LaserBurst, 1 is CircleLaser, and both 2 and 3 go to SkullBlast,
        // so SkullBlast is picked about half the time.
        int randomNumber = Random.Range(0, 4);

        if (randomNumber == 0)
        {
            StartCoroutine("LaserBurst");
        }
        else if (randomNumber == 1)
        {
            StartCoroutine(CircleLaser());
        }
        else if (randomNumber > 1)
        {
            StartCoroutine(SkullBlast());
        }
    }

    IEnumerator SkullBlast()
    {
        // 0 spawns at portalPoints[0] unrotated, 1 spawns at portalPoints[1] turned 180° about Y.
        // The portal is parented to that point and spawned on clients.
        int direction = Random.Range(0, 2);
        portalTelegraph.Play();
        FireSoundOn();
        anim.SetBool("PortalOn", true);
        yield return new WaitForSeconds(.5f);
        if (direction == 0)
        {
            GameObject skullPort = Instantiate(skullPortal, portalPoints[0].position, Quaternion.Euler(0f, 0f, 0f), portalPoints[0]);
            NetworkServer.Spawn(skullPort);
        }
        else
        {
            GameObject skullPort = Instantiate(skullPortal, portalPoints[1].position, Quaternion.Euler(0f, 180f, 0f), portalPoints[1]);
            NetworkServer.Spawn(skullPort);
        }

        yield return new WaitForSeconds(4f);
        FireSoundOff();
        portalTelegraph.Stop();
        anim.SetBool("PortalOn", false);
        nextAttack = Time.time + timeBetweenAttacks;
    }


    IEnumerator LaserBurst()
    {
        anim.SetBool("BurstOn", true);
        yield return new WaitForSeconds(1f);

        //Starting where camera is
        laserStartPoint = accordionCam.transform.position.x + 60;

        for (int i = 0; i < shotsPerLaserBurst; i++)
        {
            LaserBlast();
            //Next spot of the laser attack
            laserStartPoint += 20f;
            yield return new WaitForSeconds(timeBetweenLaserShot);
        }
        anim.SetBool("BurstOn", false);
        // This uses a fixed 3 seconds, not timeBetweenAttacks.
        nextAttack = Time.time + 3f;
    }

    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;
        AudioManager.instance.StopAllMusic();

        uiOverlay = GameObject.Find("UIOverlay");
        bossHPObj = uiOverlay.transform.Find("BossHp");
        bossHPObj.transform.Find("BossName").GetComponent<Text>().text = nameOfBoss;

        // Clients stop after the UI setup. Only the server drives walking and attacks.
        if (!isServer)
        {
            return;
        }

        StartCoroutine("StartWalkTimer");
        // The first attack cannot come sooner than 5 seconds after start.
        nextAttack = Time.time + 5f;

        if (UpgradeSlotTracker.instance != null)
        {
            UpgradeSlotTracker.instance.UpdateLevel("Boss");
        }

        ogSpotX = transform.position.x;

        // Example: ogSpotX=50 and distToWalk=20 gives a stop point of 30 when facing left, or 70
        // when facing right.
        if (graphic.rotation == Quaternion.Euler(0f, 180f, 0f))
        {
            stopOnSpotX = ogSpotX - distToWalk;
        }
        else
        {
            stopOnSpotX = ogSpotX + distToWalk;
        }
    }

    private void Update()
    {
        if (battleStart)
        {
            // Keeps the camera at the x offset captured when the battle began, leaving its y
            // unchanged. battleStart is set only in server code.
            accordionCam.transform.position = new Vector2(transform.position.x + camDistFromBoss, accordionCam.transform.position.y);
        }
    }

    void FixedUpdate()
    {
        if (!isServer)
        {
            return;
        }
        
        // A dying boss stops walking, so the non-walking branch below zeroes its x velocity and
        // keeps the deathFallSpeed y.
        if (enemyScript.dying)
        {
            walking = false;
            anim.SetTrigger("Dying");
            rb.velocity = new Vector2(0f, deathFallSpeed);
        }

        if (walking)
        {
            if (graphic.rotation == Quaternion.Euler(0f, 180f, 0f))
            {
                rb.velocity = new Vector2(-moveSpeed, rb.velocity.y);
            }
            else
            {
                rb.velocity = new Vector2(moveSpeed, rb.velocity.y);
            }

            if (!anim.GetBool("Walking"))
            {
                anim.SetBool("Walking", true);
            }

            if (battleStart)
            {
                if (Time.time > nextAttack)
                {
                    // Sets a time far ahead so no second attack starts while the chosen coroutine
                    // runs. That coroutine then replaces it with the real cooldown.
                    nextAttack = Time.time + 40;

                    Attack();
                }

                // Spawns chunks once the next spot is within 120 units ahead. Each spawn moves
                // nextMiniZoneSpotX forward, so any backlog clears one chunk per physics step.
                if (transform.position.x + 120 >= nextMiniZoneSpotX)
                {
                    SpawnMiniZone();
                }

                if (lastReset != null)
                {
                    // While lastReset is set, every player's respawn point is pinned to it on
                    // every walking step.
                    foreach (PlayerStats playerStats in GameMaster.gm.allPlayerStats)
                    {
                        playerStats.GetComponent<PlatformerCharacter2D>().lastLandPosition = lastReset.position;
                    }
                }
                
            }
            else
            {
                if (graphic.rotation == Quaternion.Euler(0f, 180f, 0f))
                {
                    if (transform.position.x <= stopOnSpotX)
                    {
                        // Records the camera-to-boss offset at the moment the stop point is
                        // reached. Update holds that offset from then on.
                        camDistFromBoss = accordionCam.transform.position.x - transform.position.x;
                        battleStart = true;
                    }
                }
                else
                {
                    if (transform.position.x >= stopOnSpotX)
                    {
                        camDistFromBoss = accordionCam.transform.position.x - transform.position.x;
                        battleStart = true;
                    }
                }
            }
        }
        else
        {
            // Zeroes only horizontal motion, so gravity or a death fall still applies.
            rb.velocity = new Vector2(0f, rb.velocity.y);

            if (anim.GetBool("Walking"))
            {
                anim.SetBool("Walking", false);
            }
        }
    }

    void SpawnMiniZone()
    {
        // Each prefab needs a child named EndingPoint. Example: its x is 240 and
        // gapsBetweenMiniZones is 20, so the next chunk goes at 260.
        GameObject miniZone = Instantiate(miniZones[Random.Range(0, miniZones.Length)], new Vector2(nextMiniZoneSpotX, -1f), Quaternion.Euler(0f, 0f, 0f));
        nextMiniZoneSpotX = miniZone.transform.Find("EndingPoint").position.x + gapsBetweenMiniZones;
    }

    public void Stomp()
    {
        // Plays a loud stomp sound and shakes the camera for .2 seconds.
        audioManager.PlaySound("LoudStomp");
        accordionCam.ScreenShakeLarge(.2f);
    }

    public void BonkHead()
    {
        // Starts the bonk by name, so it runs alongside any attack coroutine.
        StartCoroutine("BonkedHead");
    }

    /// <summary>
    /// Stops walking and deals bonkHeadDamage to the head right away. It resumes after bonkTime
    /// plus bonkRecoverTime, which is 5.2 seconds with the defaults.
    /// </summary>
    IEnumerator BonkedHead()
    {
        walking = false;
        anim.SetBool("Bonked", true);
        headDamObj.dmgEnemy(bonkHeadDamage);
        yield return new WaitForSeconds(bonkTime);

        anim.SetBool("Bonked", false);
        yield return new WaitForSeconds(bonkRecoverTime);
        walking = true;
    }

    public void SloshSound()
    {
        // Plays the water slosh sound.
        audioManager.PlaySound("WaterSlosh");
    }

    /// <summary>
    /// Started only on the server. Walking begins after walkTimer, and the song and HP bar follow 5
    /// seconds later.
    /// </summary>
    IEnumerator StartWalkTimer()
    {
        yield return new WaitForSeconds(walkTimer);
        walking = true;

        yield return new WaitForSeconds(5f);

        RpcPlayBossSong();
    }

    /// <summary>
    /// Runs on every client, including a host, and shows the boss HP bar that Start labelled.
    /// </summary>
    [ClientRpc]
    void RpcPlayBossSong()
    {
        audioManager.PlaySound("BossSong");
        bossHPObj.gameObject.SetActive(true);
    }

    public void FireSoundOn()
    {
        // Plays fireSound during the CircleLaser and SkullBlast wind-ups; FireSoundOff stops it
        // when each attack ends.
        fireSound.Play();
    }

    public void FireSoundOff()
    {
        fireSound.Stop();
    }

}
