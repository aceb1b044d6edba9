/*
 * Throws a knife when the cooldown has passed and ShootCheck reports shoot. It mirrors
 * availability into the KnifeAvailable animator bool each frame. Start caches the stats,
 * platformer, ShootCheck, GunRotation and optional reloader. Update handles timing and calls
 * Shoot, which triggers the animation and sound before Shot spawns the knife. Shot sets the
 * knife's MoveTrail flags and homing and starts the reload display.
 */
using UnityEngine;
using CarbonController;

public class ThrowingKnife : MonoBehaviour
{
    private GunRotation gunRotation;
    private AudioManager audioManager;

    /// <summary>
    /// There is no default here. With 0 the delay 1/(changer*0) is float infinity, so after the
    /// first throw no further throw happens.
    /// </summary>
    public float fireRate;

    private Transform player;
    private PlayerStats stats;
    public GameObject BulletPrefab;
    public Animator m_Anim;

    private float timeToFire;

    public Transform firePoint;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;
    private ReloaderScript reloaderScript;
    public bool coolDownDisplay = true;
    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;
    public string soundToPlay;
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
        // The bool is updated whether or not shoot is pressed, so the animator shows readiness
        // independently of input.
        if(Time.time > timeToFire)
        {
            m_Anim.SetBool("KnifeAvailable", true);
        }
        else
        {
            m_Anim.SetBool("KnifeAvailable", false);
        }

        // The throw check is separate from the bool above but uses the same comparison.
        if (Time.time > timeToFire && shootCheck.shoot)
        {
            Shoot();
            timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
        }
    }

    void Shoot()
    {
        m_Anim.SetTrigger("ThrowKnife");
        KnifeSound();
        Shot();
    }

    void Shot()
    {
        GameObject BulletObject = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
        if (plat2D.enabled)
        {
            BulletObject.GetComponent<MoveTrail>().local = true;
        }
        else
        {
            BulletObject.GetComponent<MoveTrail>().local = false;
        }
        BulletObject.GetComponent<MoveTrail>().stats = stats;
        bulletCalculator.Calculate(BulletObject);
        if (gunRotation.controllerManager.controllerNumber > 0)
        {
            BulletObject.GetComponent<HomingModifier>().homing = true;
        }
        // Shot only feeds the reload display; timeToFire itself is set in Update after Shoot
        // returns.
        float tempVar = (1 / (stats.fireRateChanger * fireRate));
        if (reloaderScript != null)
        {
            reloaderScript.Reload(tempVar);
        }
    }
    void KnifeSound()
    {
        audioManager.PlaySound(soundToPlay);
    }
}
