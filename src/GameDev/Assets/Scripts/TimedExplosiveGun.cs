/*
 * Fires a fuzed explosive on release. Update lights the fuze when ShootCheck.shoot turns on after
 * a release and the cooldown has passed, and releasing while the fuze burns throws the projectile.
 * The cooldown end stored in timeToFire is also passed to the projectile as explosionTime. Holding
 * until that moment hides the fuze and throws nothing. Start wires up the root object's
 * PlayerStats, PlatformerCharacter2D and ShootCheck, the scene camera and singletons.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimedExplosiveGun : MonoBehaviour
{
    AudioManager audioManager;
    Transform player;
    private PlayerStats stats;
    public GameObject BulletPrefab;
    public Animator m_Anim;
    private Camera2DFollow cam2DFollow;
    public Transform firePoint;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;
    public GameObject fuze;
    public GameObject fuzeSound;
    public float fireRate;
    private float timeToFire;
    private WeaponUICoolDown weaponUICoolDown;
    bool shootButtonReleased = true;
    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;
    public string soundToPlay;
    public bool coolDownDisplay;
    private bool canShoot;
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
        if (Time.time > timeToFire)
        {
            // The animator bool mirrors whether the cooldown has passed.
            m_Anim.SetBool("KnifeAvailable", true);
        }
        else
        {
            m_Anim.SetBool("KnifeAvailable", false);
        }
        if (shootCheck.shoot == false)
        {
            shootButtonReleased = true;
        }

        // Requires a release since the last fuze, so holding the button lights at most one fuze.
        if (Time.time > timeToFire && shootButtonReleased == true && shootCheck.shoot)
        {
            
            StartFuze();
            // The interval is 1 / (fireRateChanger * fireRate); fireRate 0.5 with fireRateChanger
            // 1 gives 2 seconds of fuse.
            timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
            shootButtonReleased = false;
        }
        if(canShoot)
        {
            if (shootCheck.shoot == false)
            {
                Shoot();
                fuze.SetActive(false);
                // shoot is false at this point, so the release check above sets this back to true
                // on any later frame the button is up.
                shootButtonReleased = false;
                canShoot = false;
            }
            else if (Time.time >= timeToFire)
            {
                fuze.SetActive(false);
                canShoot = false;
            }
        }
    }
    void StartFuze()
    {
        Instantiate(fuzeSound);
        canShoot = true;
        fuze.SetActive(true);
    }
    void Shoot()
    {
        m_Anim.SetTrigger("ThrowKnife");
        KnifeSound();
        
        Shot();

    }
    void Shot()
    {
        var bullet = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);

        if (plat2D.enabled == true)
            bullet.GetComponent<ExplosiveMoveTrail>().local = true;
        else
            bullet.GetComponent<ExplosiveMoveTrail>().local = false;

        bullet.GetComponent<ExplosiveMoveTrail>().stats = stats;
        // Passes the cooldown end as an absolute Time.time, so a throw 1.5 seconds into a 2 second
        // fuse passes a time 0.5 seconds ahead.
        bullet.GetComponent<ExplosiveMoveTrail>().explosionTime = timeToFire;
        bulletCalculator.Calculate(bullet);
        if (coolDownDisplay)
        {
            // Shows only the fuse time left, not the full interval.
            if (weaponUICoolDown != null)
                weaponUICoolDown.WeaponUsed(timeToFire - Time.time);
        }

    }
    void KnifeSound()
    {
        audioManager.PlaySound(soundToPlay);
    }
}
