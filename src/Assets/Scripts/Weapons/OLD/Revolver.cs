/*
 * Fires a single bullet when the cooldown has passed and ShootCheck reports shoot. Start caches
 * the stats, platformer, ShootCheck and GunRotation from the root and parent. Update checks the
 * cooldown and calls Shoot. Shoot plays sound and shake, delegates the spawn to Shot, applies
 * recoil to the player and triggers the Shot animation. Shot sets the bullet's MoveTrail flags,
 * runs the bullet calculator and enables homing for controllers.
 */
using UnityEngine;

public class Revolver : MonoBehaviour
{
    private GunRotation gunRotation;
    private AudioManager audioManager;

    public float fireRate = .25f;

    private PlayerStats stats;
    private Transform player;
    public GameObject BulletPrefab;
    public Animator m_Anim;

    private float timeToFire;

    public Transform firePoint;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;
    public float recoil;
    public bool smallShake;
    public bool medShake;
    public bool largeShake;
    public float shakeTime = 0.2f;
    public string soundToPlay;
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
    }

    // Update is called once per frame
    void Update()
    {
        // With a fireRate of .25 and a changer of 1, the delay is 1/0.25 = 4 s between shots.
        if (Time.time > timeToFire && shootCheck.shoot)
        {
            Shoot();
            timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
        }
    }

    void Shoot()
    {
        // A null or empty sound name skips audio, so a revolver can be silent.
        if(!string.IsNullOrEmpty(soundToPlay))
            audioManager.PlaySound(soundToPlay);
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
        Shot();
        // Only a positive recoil pushes the player; with 0 the call is skipped.
        if(recoil > 0)
        {
            player.GetComponent<PlatformerCharacter2D>().Recoiling(recoil);
        }
        m_Anim.SetTrigger("Shot");

    }

    void Shot()
    {
        GameObject BulletObject = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
        // The local flag mirrors whether the player's PlatformerCharacter2D is enabled.
        if(plat2D.enabled)
        {
            BulletObject.GetComponent<MoveTrail>().local = true;
        }
        else
        {
            BulletObject.GetComponent<MoveTrail>().local = false;
        }
        BulletObject.GetComponent<MoveTrail>().stats = stats;
        bulletCalculator.Calculate(BulletObject);
        // Bullets home only when a controller number above 0 is aiming; mouse aim (0) fires
        // straight.
        if (gunRotation.controllerManager.controllerNumber > 0)
        {
            BulletObject.GetComponent<HomingModifier>().homing = true;
        }
    }
}
