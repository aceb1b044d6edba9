/*
 * Fires a player's instrument weapon: Update checks the cooldown and the ShootCheck input, then
 * Shoot plays effects and calls Shot. Shot spawns an InstrumentAttack at the crosshair, wires it
 * to this player's stats and network role, and starts the reload display. Cooldown length is
 * derived from fireRate and the player's fireRateChanger.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstrumentGun : MonoBehaviour
{
    private AudioManager audioManager;
    private PlayerStats stats;

    private Transform player;
    public GameObject BulletPrefab;
    public Animator m_Anim;
    public float fireRate = 0.25f;

    private float timeToFire;
    public Transform barrelStart;

    public BulletCalculator bulletCalculator;

    public bool coolDownDisplay = true;
    public float recoil;

    public float shakeTime = 0.2f;

    public bool smallShake;
    public bool medShake;
    public bool largeShake;

    public GameObject soundsToPlay;

    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;

    private ReloaderScript reloaderScript;
    public Transform crosshair;

    void Start()
    {
        // Stats, the player character and the input flag are all read from the root of the player
        // hierarchy.
        stats = transform.root.GetComponent<PlayerStats>();
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }
        GameObject uiOverlay = GameObject.Find("UIOverlay");
        player = transform.root;
        plat2D = player.GetComponent<PlatformerCharacter2D>();
        shootCheck = player.GetComponent<ShootCheck>();
        if (coolDownDisplay)
        {
            // The cooldown display is looked up only when coolDownDisplay is set, and Shot checks
            // for null before using it.
            reloaderScript = transform.parent.GetComponent<ReloaderScript>();
        }
    }

    void Update()
    {
        if (Time.time > timeToFire)
        {
            if (shootCheck.shoot)
            {
                Shoot();
                // Shots per second is fireRateChanger × fireRate: 1 × 0.25 gives a 4 s wait, 2 ×
                // 0.25 gives 2 s. A product of zero makes the wait infinite.
                timeToFire = Time.time + 1f / (stats.fireRateChanger * fireRate);
            }
        }
    }

    void Shoot()
    {
        if (soundsToPlay != null)
        {
            GameObject sound = Instantiate(soundsToPlay);
        }
        // Only the first true shake flag is used, and AccordionCamera is preferred over
        // PublicCamera.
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
        Shot();
        if (recoil > 0)
        {
            player.GetComponent<PlatformerCharacter2D>().Recoiling(recoil);
        }
        m_Anim.SetTrigger("Shot");
    }
    
    private void Shot()
    {   
        // The attack appears at the crosshair with no rotation, not at the barrel.
        GameObject g = Instantiate(BulletPrefab, crosshair.position, Quaternion.Euler(0,0,0));
        // The attack is local when this player's PlatformerCharacter2D is enabled, which lets it
        // deal real damage.
        if (plat2D.enabled)
        {
            g.GetComponent<InstrumentAttack>().local = true;
        }
        else
        {
            g.GetComponent<InstrumentAttack>().local = false;
        }
        // Assigned before the attack's Start, which reads these stats for its base damage.
        g.GetComponent<InstrumentAttack>().stats = stats;
        bulletCalculator.Calculate(g);
        // Uses the same formula as Update, so the reload display matches the real cooldown.
        float fireRateCooldown = (1f / (stats.fireRateChanger * fireRate));
        if (reloaderScript != null)
        {
            reloaderScript.Reload(fireRateCooldown);
        }
    }
}
