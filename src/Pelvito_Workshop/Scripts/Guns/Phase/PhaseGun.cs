/*
 * Fires homing PhaseBullet instances while the root object's ShootCheck reports shoot, spacing
 * shots by a cooldown built from fireRate and the player's fireRateChanger. Each Update checks the
 * cooldown and calls Shoot. Shoot plays the sound, shakes the camera, spawns and sets up the
 * bullet through Shot, applies recoil and triggers the Shot animation. Start must cache the root
 * components before Update runs.
 */
using UnityEngine;

public class PhaseGun : MonoBehaviour
{
	private GunRotation gunRotation;
    private AudioManager audioManager;
    private PlayerStats stats;
    private Transform player;
    public GameObject BulletPrefab;
    public Animator m_Anim;
    public float fireRate = 0.25f;
    private float timeToFire;
    public Transform firePoint;
    public Transform barrelStart;
    public BulletCalculator bulletCalculator;
    public float recoil;
    public float shakeTime = 0.2f;
    public bool smallShake;
    public bool medShake;
    public bool largeShake;
    public string soundToPlay;
    private ShootCheck shootCheck;
    private PlatformerCharacter2D plat2D;

    private ReloaderScript reloaderScript;
    public bool coolDownDisplay;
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
        // player, plat2D and shootCheck all come from the root object; Update reads shootCheck
        // every frame, so the root needs a ShootCheck.
        player = transform.root;
        plat2D = player.GetComponent<PlatformerCharacter2D>();
        shootCheck = player.GetComponent<ShootCheck>();
        gunRotation = transform.parent.GetComponent<GunRotation>();
        if (coolDownDisplay)
        {
            reloaderScript = transform.parent.GetComponent<ReloaderScript>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        

        if (Time.time > timeToFire && shootCheck.shoot)
        {
        	Shoot();
            // The interval is 1/(fireRateChanger × fireRate): fireRate 0.25 with a changer of 1
            // gives 4 seconds, and a changer of 2 gives 2 seconds.
            timeToFire = Time.time + 1/(stats.fireRateChanger * fireRate);
        }
        	 
    }

    void Shoot()
    {
      

    	if (!string.IsNullOrEmpty(soundToPlay))
    	{
    		audioManager.PlaySound(soundToPlay);
    	}

    	// Only the first set flag among small, medium and large applies. AccordionCamera is used
    	// if present, else PublicCamera, else there is no shake.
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

    void Shot()
     {
     	GameObject curBullet =  Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
        // The bullet's local flag mirrors whether this player's PlatformerCharacter2D is enabled.
        if (plat2D.enabled)
        {
            curBullet.GetComponent<PhaseBullet>().local = true;
        }
        else
        {
            curBullet.GetComponent<PhaseBullet>().local = false;
        }
        curBullet.GetComponent<PhaseBullet>().stats = stats;
        bulletCalculator.Calculate(curBullet);
        // The prefab must carry PhaseBullet and HomingModifier components; homing is switched on
        // for every bullet after Calculate runs.
        curBullet.GetComponent<HomingModifier>().homing = true;
        if (coolDownDisplay)
        {
            // This is the same interval as Update's cooldown, so the reload display spans the wait
            // until the next shot.
            float fRate = 1/(stats.fireRateChanger * fireRate);
            if (reloaderScript != null)
            {
                reloaderScript.Reload(fRate);
            }
        }
     }

}
