/*
 * Fires single bullets at a steady rate while ShootCheck reports shoot. Each shot jitters the
 * gun's local Z angle by a random recoil amount. FixedUpdate keeps the recoil range current with
 * the player's recoil reduction. Shoot applies the jitter, plays sound and shake, spawns and
 * configures the bullet, then restores the rest angle. Start must run first, since it records that
 * rest angle and fetches the components.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tommygun : MonoBehaviour
{
    private GunRotation gunRotation;
    private AudioManager audioManager;

    public float fireRate = 1f;
    public float recoil = 4f;
    private List<Collider2D> gunJammedSources = new List<Collider2D>();
    public GameObject BulletPrefab;
    private PlayerStats stats;
    private Transform player;
    public Animator m_Anim;

    private float timeToFire;

    public Transform firePoint;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;
    private CheckMenus checkMenu;
    private InputManager inputManager;

    public bool smallShake;
    public bool medShake;
    public bool largeShake;
    public float shakeTime = .14f;
    public string soundToPlay;
    /// <summary>
    /// This is the rest Z angle read once in Start, and every shot returns to it.
    /// </summary>
    float ogZRotation;
    float recoilInUse;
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
        // GameObject.Find returns null when there is no UIOverlay object, so this line then
        // throws.
        checkMenu = UIOverlay.GetComponent<CheckMenus>();
        inputManager = InputManager.instance;
        ogZRotation = transform.localRotation.eulerAngles.z;
        gunRotation = transform.parent.GetComponent<GunRotation>();
        shootCheck = player.GetComponent<ShootCheck>();
    }

    private void FixedUpdate()
    {
        // Example: a recoil of 4 with a reduction of 0.25 gives a range of ±3 degrees. A reduction
        // of 1 removes the jitter entirely.
        recoilInUse = recoil * (1 - stats.statBoost.recoilReduction);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time > timeToFire && shootCheck.shoot)
        {
            Shoot();
            // At the default fireRate of 1 this is 1 s between shots; a changer of 2 halves it to
            // 0.5 s.
            timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
        }
    }

    void Shoot()
    {
        // The random offset is applied before the bullet is spawned, so firePoint's rotation, read
        // below, includes it only if firePoint moves with this transform.
        transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, ogZRotation + Random.Range(-recoilInUse, recoilInUse));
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
        GameObject BulletObject = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
        BulletObject.GetComponent<MoveTrail>().stats = stats;
        // The local flag follows whether the player's PlatformerCharacter2D is enabled.
        if (plat2D.enabled)
        {
            BulletObject.GetComponent<MoveTrail>().local = true;
        }
        else
        {
            BulletObject.GetComponent<MoveTrail>().local = false;
        }
        bulletCalculator.Calculate(BulletObject);
        if (gunRotation.controllerManager.controllerNumber > 0)
        {
            BulletObject.GetComponent<HomingModifier>().homing = true;
        }
        m_Anim.SetTrigger("Shot");
        // The offset lasts only within this call, because the rotation is reset to the rest angle
        // before the frame renders.
        transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, ogZRotation);
    }
}
