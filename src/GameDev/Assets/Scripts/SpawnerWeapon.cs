/*
 * Fires a weapon whose projectile starts above the weapon. Start caches the root object's
 * PlayerStats, PlatformerCharacter2D and ShootCheck, plus the scene camera and singletons. Update
 * polls ShootCheck.shoot against a cooldown timestamp, and Shoot runs sound, screen shake,
 * projectile spawn, recoil and the "Shot" animator trigger in that order. Shot places the bullet
 * at the weapon's x and a fixed height, hands it the shared PlayerStats and the
 * PlatformerCharacter2D enabled flag, and lets BulletCalculator finish it. The same cooldown
 * formula sets both the fire gate and the optional cooldown display.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class SpawnerWeapon : MonoBehaviour
{
    private AudioManager audioManager;
    private PlayerStats stats;
    private Transform player;
    public GameObject BulletPrefab;
    public Animator m_Anim;
    private Camera2DFollow cam2DFollow;
    /// <summary>
    /// Earliest Time.time at which the next shot may fire. It starts at 0, so the first press fires
    /// at once.
    /// </summary>
    private float timeToFire;
    public float fireRate = 0.25f;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;
    private WeaponUICoolDown weaponUICoolDown;
    public float shakeTime = 0.2f;
    public float recoil;
    public bool smallShake;
    public bool medShake;
    public bool largeShake;
    public string soundToPlay;
    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;
    public int spawnHeight = 60;
    public bool coolDownDisplay;

    void Start()
    {
        stats = transform.root.GetComponent<PlayerStats>();
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }
        var UI = GameObject.Find("UIOverlay");
        
        cam2DFollow = GameObject.Find("Camera").GetComponent<Camera2DFollow>();
        player = this.transform.root;
        plat2D = player.GetComponent<PlatformerCharacter2D>();
        shootCheck = player.GetComponent<ShootCheck>();
        // The cooldown display is hooked up only when the character controller is enabled. If the
        // singleton is missing the method stops and weaponUICoolDown stays null, which Shot
        // tolerates.
        if (coolDownDisplay && player.GetComponent<PlatformerCharacter2D>().enabled == true)
        {
            if (WeaponUICoolDown.instance == null)
            {
                Debug.LogError("weapon ui cooldown not found");
                return;
            }
            else
                weaponUICoolDown = WeaponUICoolDown.instance;
        }
    }

    void Update()
    {
        if (Time.time > timeToFire && shootCheck.shoot)
        {
            Shoot();
            // The interval is 1 / (fireRateChanger * fireRate). With fireRate 0.25 and
            // fireRateChanger 1 the next shot waits 4 seconds; with fireRateChanger 2 it waits 2.
            // A zero product gives an infinite float, which Time.time never passes.
            timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
        }
    }
    
    void Shoot()
    {

        if (!string.IsNullOrEmpty(soundToPlay))
        {
            audioManager.PlaySound(soundToPlay);
        }
        if (stats.gameObject.GetComponent<PlatformerCharacter2D>().enabled == true)
        {
            // Only the first set flag, checked in small, medium, large order, shakes the camera.
            // With no flag set there is no shake.
            if (smallShake == true)
            {
                cam2DFollow.ScreenShakeSmall(shakeTime);
            }
            else if (medShake == true)
            {
                cam2DFollow.ScreenShakeMed(shakeTime);
            }
            else if (largeShake == true)
            {
                cam2DFollow.ScreenShakeLarge(shakeTime);
            }
        }
        Shot();
        if (recoil > 0)
        {
            player.GetComponent<PlatformerCharacter2D>().Recoiling(recoil);
        }
        m_Anim.SetTrigger("Shot");
        
    }
    void Shot()
    {
        // An Euler z of -90 turns the prefab's local right axis to point straight down.
        // spawnHeight is a world y, not an offset from the weapon.
        var bullet = Instantiate(BulletPrefab, new Vector3(transform.position.x, spawnHeight, 0), Quaternion.Euler(0, 0, -90));

        if (plat2D.enabled == true)
            bullet.GetComponent<MoveTrail>().local = true;
        else
            bullet.GetComponent<MoveTrail>().local = false;

        bullet.GetComponent<MoveTrail>().stats = stats;
        bulletCalculator.Calculate(bullet);
        if (coolDownDisplay)
        {
            // Recomputed with the same formula as Update, so the display receives the full
            // interval that was just set.
            float cooldown = 1 / (stats.fireRateChanger * fireRate);
            if (weaponUICoolDown != null)
                weaponUICoolDown.WeaponUsed(cooldown);

        }

    }
}
