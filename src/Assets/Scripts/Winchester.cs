/*
 * Fires one delayed shot per trigger. Update starts the Shoot coroutine when ShootCheck.shoot is
 * set and the cooldown has passed. The coroutine plays a ready sound, waits shootDelay, spawns and
 * configures the bullet via Shot, shakes the camera and restarts the cooldown. Components are
 * found on the root and on the parent, so the gun must sit under that hierarchy.
 */
using System.Collections;
using UnityEngine;

public class Winchester : MonoBehaviour
{
    public float fireRate = 0.125f;
    public float shakeTime = 0.2f;
    public float shootDelay = 0.5f;
    public bool coolDownDisplay = true;

    private GunRotation gunRotation;
    private AudioManager audioManager;
    private PlayerStats stats;
    private Transform player;
    public GameObject BulletPrefab;
    public Animator m_Anim;
    private float timeToFire = 0;
    public Transform firePoint;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;
    public bool smallShake;
    public bool medShake;
    public bool largeShake;
    public GameObject shootSound;
    public GameObject gunReadySound;
    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;
    private ReloaderScript reloaderScript;


    /// <summary>
    /// reloaderScript is looked up only when coolDownDisplay is on, and without it Shoot skips the
    /// reload display.
    /// </summary>
    void Start()
    {
        stats = transform.root.GetComponent<PlayerStats>();
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }
        GameObject ui = GameObject.Find("UIOverlay");
        player = transform.root;
        plat2D = player.GetComponent<PlatformerCharacter2D>();
        shootCheck = player.GetComponent<ShootCheck>();
        gunRotation = transform.parent.GetComponent<GunRotation>();
        if (coolDownDisplay == true)
        {
            reloaderScript = transform.parent.GetComponent<ReloaderScript>();
        }
    }
    private void Update()
    {
        if (Time.time > timeToFire && shootCheck.shoot == true)
        {
            StartCoroutine(Shoot());
            // The interval is 1 / (fireRateChanger * fireRate), so the default 0.125 with a
            // changer of 1 gives 8 seconds. Setting it here stops a second coroutine from starting
            // during shootDelay.
            timeToFire = Time.time + (1 / (stats.fireRateChanger * fireRate));
        }
    }

    private void Shot()
    {
        GameObject obj = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
        // The bullet's MoveTrail.local follows whether the player's PlatformerCharacter2D is
        // enabled.
        if (plat2D.enabled)
        {
            obj.GetComponent<MoveTrail>().local = true;
        }
        else
        {
            obj.GetComponent<MoveTrail>().local = false;
        }
        obj.GetComponent<MoveTrail>().stats = stats;
        bulletCalculator.Calculate(obj);
        // Homing is turned on whenever the gun's controllerNumber is above zero.
        if (gunRotation.controllerManager.controllerNumber > 0)
        {
            obj.GetComponent<HomingModifier>().homing = true;
        }
    }

    private IEnumerator Shoot()
    {
        Instantiate(gunReadySound);
        yield return new WaitForSeconds(shootDelay);
        Instantiate(shootSound);
        Shot();
        m_Anim.SetTrigger("Shot");
        // Only the first shake flag that is set applies, and AccordionCamera is preferred over
        // PublicCamera.
        if (smallShake == true)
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
        else if (medShake == true)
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
        else if (largeShake == true)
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
        float UItimer = 1 / (stats.fireRateChanger * fireRate);
        if (reloaderScript != null)
        {
            reloaderScript.Reload(UItimer);
        }
        // The cooldown restarts after the delay, so the next shot waits a full interval from when
        // this one actually fired.
        timeToFire = Time.time + UItimer;
    }
}
