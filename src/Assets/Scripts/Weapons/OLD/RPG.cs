/*
 * Fires a rocket when the cooldown has passed and the root's ShootCheck reports shoot. The same
 * cooldown drives the RocketAvailable animator bool. Start gathers the stats, platformer,
 * ShootCheck and GunRotation from the root and parent. Update gates on Time.time, and Shoot plays
 * sound and shake, spawns the projectile, configures its ExplosiveMoveTrail and homing, and starts
 * the reload display.
 */
using UnityEngine;
using CarbonController;

public class RPG : MonoBehaviour
{
    private GunRotation gunRotation;
    private AudioManager audioManager;

    public float fireRate = .3f;

    public GameObject BulletPrefab;
    public Animator m_Anim;

    private float timeToFire;

    public Transform firePoint;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;
    private ReloaderScript reloaderScript;
    public bool coolDownDisplay = true;
    public bool smallShake;
    public bool medShake;
    public bool largeShake;
    public float shakeTime = 0.2f;
    public string soundToPlay;

    private Transform player;
    private PlayerStats stats;
    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;
    // Use this for initialization
    void Start()
    {
        stats = transform.root.GetComponent<PlayerStats>();
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }
        GameObject UIOverlay = GameObject.Find("UIOverlay");
        player = transform.root;
        plat2D = player.GetComponent<PlatformerCharacter2D>();
        shootCheck = player.GetComponent<ShootCheck>();
        gunRotation = transform.parent.GetComponent<GunRotation>();

        if (coolDownDisplay)
            reloaderScript = transform.parent.GetComponent<ReloaderScript>();
    }

    // Update is called once per frame
    void Update()
    {
        // The cooldown is 1/(fireRateChanger*fireRate) seconds. For example, a fireRate of .3 with
        // a changer of 1 gives about 3.33 s between rockets.
        if (Time.time > timeToFire)
        {
            m_Anim.SetBool("RocketAvailable", true);
            if (shootCheck.shoot)
            {
                Shoot();
                // Stores the same delay that Shoot has just set.
                timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
            }

                
        }
        else
        {
            m_Anim.SetBool("RocketAvailable", false);
        }
    }

    void Shoot()
    {
        audioManager.PlaySound(soundToPlay);
        m_Anim.SetTrigger("ShootRocket");
        // Only the first enabled shake size is used. AccordionCamera takes priority over
        // PublicCamera, and when neither exists there is no shake.
        if(smallShake)
        {
            if(AccordionCamera.instance != null)
            {
                AccordionCamera.instance.ScreenShakeSmall(shakeTime);
            } else if(PublicCamera.instance != null)
            {
                PublicCamera.instance.ScreenShakeSmall(shakeTime);
            }
        }
        else if(medShake)
        {
            if (AccordionCamera.instance != null)
            {
                AccordionCamera.instance.ScreenShakeMed(shakeTime);
            }
            else if (PublicCamera.instance != null)
            {
                PublicCamera.instance.ScreenShakeMed(shakeTime);
            }
        }
        else if(largeShake)
        {
            if (AccordionCamera.instance != null)
            {
                AccordionCamera.instance.ScreenShakeLarge(shakeTime);
            }
            else if (PublicCamera.instance != null)
            {
                PublicCamera.instance.ScreenShakeLarge(shakeTime);
            }
        }

        GameObject BulletObject = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
        // The projectile's local flag follows whether the player's PlatformerCharacter2D is
        // enabled.
        if (plat2D.enabled)
        {
            BulletObject.GetComponent<ExplosiveMoveTrail>().local = true;
        }
        else
        {
            BulletObject.GetComponent<ExplosiveMoveTrail>().local = false;
        }
        BulletObject.GetComponent<ExplosiveMoveTrail>().stats = stats;
        bulletCalculator.Calculate(BulletObject);
        // Any controller number above 0 makes the rocket homing, which needs a HomingModifier on
        // the prefab.
        if (gunRotation.controllerManager.controllerNumber > 0)
        {
            BulletObject.GetComponent<HomingModifier>().homing = true;
        }
        float tempVar = (1 / (stats.fireRateChanger * fireRate));
        // The reloader is fetched only when coolDownDisplay is set, so a null here means no
        // cooldown display.
        if (reloaderScript != null)
        {
            reloaderScript.Reload(tempVar);
        }
        timeToFire = Time.time + tempVar;
    }
}
