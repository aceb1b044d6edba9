/*
 * A player weapon found under the player's root object. When ShootCheck asks to shoot and the
 * cooldown has passed, it plays a charge sound and animation, waits chargeUpTime, then spawns a
 * Beam at firePoint. The beam is marked local when this player's PlatformerCharacter2D is enabled,
 * is given the player's stats, and is then handed to bulletCalculator.
 */
using System.Collections;
using UnityEngine;

public class BeamGun : MonoBehaviour
{
    public float fireRate = 0.25f;
    private AudioManager audioManager;
    private PlayerStats stats;
    private Transform player;
    public GameObject BulletPrefab;
    public Animator m_Anim;
    private float timeToFire;
    public Transform firePoint;
    public Transform barrelStart;
    private bool canShoot = true;
    public float shakeTime = 0.2f;
    public BulletCalculator bulletCalculator;
    public float chargeUpTime = 1;
    public float recoil;
    public bool smallShake;
    public bool medShake;
    public bool largeShake;
    public GameObject shootingSound;
    public GameObject chargingSound;
    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;

    void Start() {
        stats = transform.root.GetComponent<PlayerStats>();
        audioManager = AudioManager.instance;
        if(audioManager == null) {
            Debug.LogError("No audio manager");
        }
        GameObject UIOverlay = GameObject.Find("UIOverlay");

        player = transform.root;
        plat2D = player.GetComponent<PlatformerCharacter2D>();
        shootCheck = player.GetComponent<ShootCheck>();
    }

    void Update()
    {
        // canShoot also comes back on its own once two seconds pass the end of the cooldown,
        // independent of Shot.
        if(Time.time > timeToFire + 2) {
                canShoot = true;
            }
        if(Time.time > timeToFire && canShoot && shootCheck.shoot)
        {
            StartCoroutine("ChargingUp");
            // The cooldown starts when charging starts and lasts 1 / (fireRateChanger × fireRate);
            // with a changer of 1 and the default 0.25, that is 4 s.
            timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
        }
    }
    IEnumerator ChargingUp() {
        canShoot = false;
        if(chargingSound != null) {
            Instantiate(chargingSound);
        }
        m_Anim.SetTrigger("Shot");
        yield return new WaitForSeconds(chargeUpTime);
        Shot();
    }
    private void Shot() {
        if(shootingSound != null) {
            Instantiate(shootingSound);
        }
        if(smallShake) {
            PublicCamera.instance.ScreenShakeSmall(shakeTime);
        } else if(medShake) {
            PublicCamera.instance.ScreenShakeMed(shakeTime);
        } else if(largeShake) {
            PublicCamera.instance.ScreenShakeLarge(shakeTime);
        }

        // The beam is configured in this same call, before its own Start runs, which reads stats.
        GameObject bullet = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
        if(plat2D.enabled) {
            bullet.GetComponent<Beam>().local = true;
        } else {
            bullet.GetComponent<Beam>().local = false;
        }
        bullet.GetComponent<Beam>().stats = stats;
        bulletCalculator.Calculate(bullet);
        canShoot = true;
    }
}
