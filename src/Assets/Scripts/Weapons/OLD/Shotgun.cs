/*
 * Fires a fan of nine pellets when the cooldown has passed and ShootCheck reports shoot.
 * FixedUpdate keeps the spread angle current with the player's spread reduction. Update passes
 * that angle to Shoot. Shoot plays sound and shake, spawns the pellets symmetrically around
 * firePoint, sets each pellet's MoveTrail and calculator values, and starts the reload display.
 */
using UnityEngine;

public class Shotgun : MonoBehaviour
{
    private AudioManager audioManager;

    /// <summary>
    /// The default of .125 gives 1/0.125 = 8 s between blasts at a changer of 1.
    /// </summary>
    public float fireRate = .125f;
    public float spread = 10f;
    public float cockSoundTime = 0.5f;

    private PlayerStats stats;
    private Transform player;
    public GameObject ShotgunBulletPrefab;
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
    public string gunReadySound;
    /// <summary>
    /// Holds the last value computed in FixedUpdate, and stays 0 until FixedUpdate first runs. At 0
    /// all nine pellets overlap.
    /// </summary>
    float spreadInUse;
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

        if (coolDownDisplay)
            reloaderScript = transform.parent.GetComponent<ReloaderScript>();

    }
    private void FixedUpdate()
    {
        // Example: a spread of 10 with a reduction of 0.2 gives 8 degrees. A reduction of 1
        // collapses the fan, and a value above 1 mirrors it.
        spreadInUse = spread * (1 - stats.statBoost.spreadReduction);
    }
    // Update is called once per frame
    void Update()
    {
        
        if (Time.time > timeToFire && shootCheck.shoot)
        {
            Shoot(spreadInUse);
            timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
        }
    }

    void Shoot(float shottyAngle)
    {
        audioManager.PlaySound(soundToPlay);
        m_Anim.SetTrigger("Shot");
        if(smallShake)
        {
            if (AccordionCamera.instance != null)
            {
                AccordionCamera.instance.ScreenShakeSmall(shakeTime);
            }
            else if (PublicCamera.instance != null)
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
        // The offsets are 0, ±a/4, ±a/2, ±3a/4 and ±a. At a = 8 that is 0, ±2, ±4, ±6 and ±8
        // degrees: nine pellets 2 degrees apart, spanning 2a in total.
        GameObject BulletObject = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation);
        GameObject BulletObject1 = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation * Quaternion.Euler(0, 0, ((shottyAngle / 4))));
        GameObject BulletObject2 = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation * Quaternion.Euler(0, 0, ((shottyAngle / 2))));
        GameObject BulletObject3 = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation * Quaternion.Euler(0, 0, ((shottyAngle * 3f) / 4f)));
        GameObject BulletObject4 = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation * Quaternion.Euler(0, 0, ((shottyAngle))));
        GameObject BulletObject5 = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation * Quaternion.Euler(0, 0, ((-shottyAngle / 4))));
        GameObject BulletObject6 = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation * Quaternion.Euler(0, 0, ((-shottyAngle / 2))));
        GameObject BulletObject7 = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation * Quaternion.Euler(0, 0, ((-shottyAngle * 3f) / 4f)));
        GameObject BulletObject8 = Instantiate(ShotgunBulletPrefab, firePoint.position, firePoint.rotation * Quaternion.Euler(0, 0, ((-shottyAngle))));

        // Every pellet gets the same local flag, taken from whether PlatformerCharacter2D is
        // enabled.
        if (plat2D.enabled)
        {
            BulletObject.GetComponent<MoveTrail>().local = true;
            BulletObject1.GetComponent<MoveTrail>().local = true;
            BulletObject2.GetComponent<MoveTrail>().local = true;
            BulletObject3.GetComponent<MoveTrail>().local = true;
            BulletObject4.GetComponent<MoveTrail>().local = true;
            BulletObject5.GetComponent<MoveTrail>().local = true;
            BulletObject6.GetComponent<MoveTrail>().local = true;
            BulletObject7.GetComponent<MoveTrail>().local = true;
            BulletObject8.GetComponent<MoveTrail>().local = true;
        }
        else
        {
            BulletObject.GetComponent<MoveTrail>().local = false;
            BulletObject1.GetComponent<MoveTrail>().local = false;
            BulletObject2.GetComponent<MoveTrail>().local = false;
            BulletObject3.GetComponent<MoveTrail>().local = false;
            BulletObject4.GetComponent<MoveTrail>().local = false;
            BulletObject5.GetComponent<MoveTrail>().local = false;
            BulletObject6.GetComponent<MoveTrail>().local = false;
            BulletObject7.GetComponent<MoveTrail>().local = false;
            BulletObject8.GetComponent<MoveTrail>().local = false;
        }
        // Stats are assigned to each pellet before the calculator runs on it.
        BulletObject.GetComponent<MoveTrail>().stats = stats;
        BulletObject1.GetComponent<MoveTrail>().stats = stats;
        BulletObject2.GetComponent<MoveTrail>().stats = stats;
        BulletObject3.GetComponent<MoveTrail>().stats = stats;
        BulletObject4.GetComponent<MoveTrail>().stats = stats;
        BulletObject5.GetComponent<MoveTrail>().stats = stats;
        BulletObject6.GetComponent<MoveTrail>().stats = stats;
        BulletObject7.GetComponent<MoveTrail>().stats = stats;
        BulletObject8.GetComponent<MoveTrail>().stats = stats;
        // The calculator runs once per pellet, so each pellet is processed separately.
        bulletCalculator.Calculate(BulletObject);
        bulletCalculator.Calculate(BulletObject1);
        bulletCalculator.Calculate(BulletObject2);
        bulletCalculator.Calculate(BulletObject3);
        bulletCalculator.Calculate(BulletObject4);
        bulletCalculator.Calculate(BulletObject5);
        bulletCalculator.Calculate(BulletObject6);
        bulletCalculator.Calculate(BulletObject7);
        bulletCalculator.Calculate(BulletObject8);

        // The same delay is fed to the reload display and to timeToFire, so the display length
        // matches the real cooldown.
        float tempVar = (1 / (stats.fireRateChanger * fireRate));
        if (reloaderScript != null)
        {
            reloaderScript.Reload(tempVar);
        }
        // Update then stores the same value again after Shoot returns.
        timeToFire = Time.time + (tempVar);
    }
}
