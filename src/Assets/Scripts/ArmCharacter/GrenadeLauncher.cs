/*
 * Fires explosive rounds automatically whenever the ShootCheck on the player's root says to shoot
 * and the fire-rate cooldown has passed. Each shot plays an optional sound, triggers the shot
 * animation and shakes whichever camera exists. It then spawns the projectile and gives it the
 * player's stats and locality. A BulletCalculator then adjusts it, and homing is turned on when
 * the controller number is above zero.
 */
using UnityEngine;

public class GrenadeLauncher : MonoBehaviour
{
    public GameObject BulletPrefab;
    public Animator m_Anim;

    public float fireRate = 0.3f;

    private GunRotation gunRotation;
    private AudioManager audioManager;

    private float timeToFire = 0f;
    public Transform firePoint;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;

    public float shakeTime = 0.2f;
    public bool smallShake;
    public bool medShake;
    public bool largeShake;

    public string soundToPlay;
    private Transform player;
    private PlayerStats stats;
    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;

    void Start()
    {
        // Player components come from the hierarchy root, so the root needs PlayerStats,
        // PlatformerCharacter2D and ShootCheck, and the direct parent needs GunRotation.
        stats = transform.root.GetComponent<PlayerStats>();
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }
        player = transform.root;
        plat2D = player.GetComponent<PlatformerCharacter2D>();
        shootCheck = player.GetComponent<ShootCheck>();
        gunRotation = transform.parent.GetComponent<GunRotation>();
    }

    // Update is called once per frame
    void Update ()
    {
        if (Time.time > timeToFire && shootCheck.shoot)
        {
            Shoot();
            // Example: fireRateChanger 1.5 and fireRate 0.3 give 1 / 0.45 ≈ 2.22 seconds between
            // shots.
            timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
        }
    }

    void Shoot ()
    {
        if (!string.IsNullOrEmpty(soundToPlay))
        {
            audioManager.PlaySound(soundToPlay);
        }
        m_Anim.SetTrigger("Shot");
        // Only the first enabled shake size applies; AccordionCamera is used over PublicCamera,
        // and with neither present nothing shakes.
        if (smallShake)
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
        else if (medShake)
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
        else if (largeShake)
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
        GameObject clone = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
        // An enabled PlatformerCharacter2D marks the shooter as local, and the projectile passes
        // this on to its explosion.
        if (plat2D.enabled)
        {
            clone.GetComponent<ExplosiveMoveTrail>().local = true;
        } else
        {
            clone.GetComponent<ExplosiveMoveTrail>().local = false;
        }
        clone.GetComponent<ExplosiveMoveTrail>().stats = stats;
        bulletCalculator.Calculate(clone);

        // Homing is switched on for any controller number above zero; with zero or less the
        // prefab's own homing setting stays.
        if (gunRotation.controllerManager.controllerNumber > 0)
        {
            clone.GetComponent<HomingModifier>().homing = true;
        }

        // Update sets timeToFire to the same value right after this call returns, so the two
        // agree.
        float tempFireRate = 1 / (stats.fireRateChanger * fireRate);
        timeToFire = Time.time + tempFireRate;
    }
}
