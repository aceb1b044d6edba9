/*
 * Fires a player weapon while the left mouse button or the controller's shoot input is held,
 * limited by a cooldown. Each shot plays a sound, shakes whichever camera singleton exists, spawns
 * a bullet at firePoint and triggers the Shot animation.
 */
using UnityEngine;

public class RevolverTutorial : MonoBehaviour
{
    AudioManager audioManager;
    PlayerStatsTutorial stats;
    Transform player;
    public GameObject BulletPrefab;
    public Animator m_Anim;
    public float fireRate = 0.25f;
    public float shakeTime = .2f;
    float timeToFire = 0;
    public Transform firePoint;
    public Transform barrelStart;

    public bool smallShake;
    public bool medShake;
    public bool largeShake;
    public string soundToPlay;

    public ControllerManager controllerManager;

    // Start is called before the first frame update
    void Start()
    {
        stats = PlayerStatsTutorial.instance;
        if(stats == null)
        {
            Debug.Log("Stats is null");
        }

        audioManager = AudioManager.instance;
        if(audioManager == null)
        {
            Debug.LogError("No audio manager");
        }

        if(controllerManager == null)
        {
            Debug.LogError("Controller Manager is Missing");
        }

        GameObject overlay = GameObject.Find("UIOverlay");
        player = gameObject.transform.root;
    }

    // Update is called once per frame
    void Update()
    {
        // The mouse is checked first, and the controller flag is used only when the mouse button
        // is up. Either way, at most one shot fires per frame.
        if (Time.time > timeToFire)
        {
            if (Input.GetMouseButton(0))
            {
                Shoot();
            }
            else
            {
                if(controllerManager.shoot1Pressed)
                {
                    Shoot();
                }
            }
        }        
    }

    void Shoot()
    {
        audioManager.PlaySound(soundToPlay);
        // Only the first set flag, in the order small, medium, large, picks the shake.
        // AccordionCamera is preferred and PublicCamera is the fallback; with neither, nothing
        // shakes.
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
        m_Anim.SetTrigger("Shot");
        // fireRate is shots per second, scaled by the player's fireRateChanger. With fireRate 0.25
        // and a changer of 2, the next shot is allowed 1 / 0.5 = 2 seconds later.
        timeToFire = Time.time + 1 / (stats.fireRateChanger * fireRate);
    }

    void Shot()
    {        
        Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);        
    }
}
