/*
 * Fires a weapon that cycles through its bullet prefabs in array order, one prefab per shot. It
 * fires while the player's ShootCheck reports shooting, at a rate scaled by the player's fire-rate
 * stat. Each shot plays a sound, shakes the camera, spawns and configures the bullet, applies
 * recoil and triggers the "Shot" animation.
 */
using UnityEngine;

public class MaJiangLauncher : MonoBehaviour
{
  private GunRotation gunRotation;

  private AudioManager audioManager;
  private PlayerStats stats;
  private Transform player;

  public float fireRate = 0.25f;
  public GameObject[] BulletPrefabs;
  public Animator m_Anim;
  private float timeToFire = 0f;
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

  /// <summary>
  /// Index of the next prefab to fire. Shot wraps it back to 0 after the last one, so with 3
  /// prefabs the order is 0,1,2,0,…
  /// </summary>
  private int maJiangOrder = 0;

  private void Start()
  {
    // Components are taken from the hierarchy root (the player) and from the direct parent (the
    // gun pivot), so the launcher must sit under both.
    stats = transform.root.GetComponent<PlayerStats>();
    audioManager = AudioManager.instance;
    if(audioManager == null)
    {
      Debug.LogError("No audio manager");
    }
    GameObject temp = GameObject.Find("UIOverlay");
    player = transform.root;
    plat2D = player.GetComponent<PlatformerCharacter2D>();
    shootCheck = player.GetComponent<ShootCheck>();
    gunRotation = transform.parent.GetComponent<GunRotation>();
  }

  private void Update()
  {
    if (Time.time > timeToFire && shootCheck.shoot)
    {
      Shoot();
      // The delay between shots is 1/(fireRateChanger*fireRate) seconds. With fireRate 0.25 and a
      // changer of 1 that is 4 seconds, and with a changer of 2 it is 2 seconds.
      timeToFire = Time.time + 1f / (stats.fireRateChanger * fireRate);
    }
  }

  private void Shoot()
  {
    if (!string.IsNullOrEmpty(soundToPlay) && audioManager != null)
    {
      audioManager.PlaySound(soundToPlay);
    }
    // Only the first shake flag that is set applies, checked small, then medium, then large.
    // AccordionCamera is used before PublicCamera.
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
    GameObject clone = Instantiate(BulletPrefabs[maJiangOrder], firePoint.position, firePoint.rotation);
    // The bullet's local flag follows whether the player's PlatformerCharacter2D component is
    // enabled.
    if (plat2D.enabled)
    {
      clone.GetComponent<MoveTrail>().local = true;
    }
    else
    {
      clone.GetComponent<MoveTrail>().local = false;
    }
    clone.GetComponent<MoveTrail>().stats = stats;
    bulletCalculator.Calculate(clone);
    // Homing is turned on only when the controller number is above 0, and then the prefab must
    // carry a HomingModifier.
    if(gunRotation.controllerManager.controllerNumber > 0)
    {
      clone.GetComponent<HomingModifier>().homing = true;
    }
    maJiangOrder++;
    if(maJiangOrder >= BulletPrefabs.Length)
    {
      maJiangOrder = 0;
    }
  }
}
