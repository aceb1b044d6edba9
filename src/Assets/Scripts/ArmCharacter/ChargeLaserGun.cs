/*
 * Fires a charged laser beam. Holding Fire1 grows a beam size in steps, and releasing it spawns a
 * beam prefab that carries that size, then starts a fire-rate cooldown. Update reads the
 * CheckMenus flag on the UI object, so nothing charges or fires while a menu is open. The trigger
 * callbacks keep a list of overlapping enemy, obstacle and building colliders, and while that list
 * holds anything, Shoot spawns the beam at the barrel start instead of the fire point.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChargeLaserGun : MonoBehaviour
{
    public GameObject BulletPrefab;
    public Animator m_Anim;
    public float fireRate = 0.3f;
    public float lowestBeamSize = 0.3f;
    /// <summary>
    /// Seconds between each 0.1 growth step of the held beam size.
    /// </summary>
    public float holdInterval = 1f;
    Camera2DFollow cam2DFollow;
    private float timeToFire = 0f;
    public Transform firePoint;
    public Transform barrelStart;
    private float holdSize;
    private float nextHoldTime;
    /// <summary>
    /// Colliders currently overlapping this object's trigger; a non-empty list means the gun counts
    /// as jammed.
    /// </summary>
    private List<Collider2D> gunJammedSources = new List<Collider2D>();
    private bool gunJam;
    private CheckMenus checkMenu;

    void Start()
    {
        // Both scene objects are found by name once; the UI object must carry CheckMenus and the
        // Camera object a Camera2DFollow.
        GameObject ui = GameObject.Find("UIOverlay");
        cam2DFollow = GameObject.Find("Camera").GetComponent<Camera2DFollow>();
        checkMenu = ui.GetComponent<CheckMenus>();
        // The charge starts from the smallest size; with the default 0.3 it climbs by 0.1 per
        // step.
        holdSize = lowestBeamSize;
    }
    // Update is called once per frame
    void Update()
    {
        // The jam state is recomputed every frame from the list, so it clears as soon as the last
        // overlapping collider leaves.
        if (gunJammedSources.Count <= 0)
        {
            gunJam = false;
        }
        else
        {
            gunJam = true;
        }

        // Charging needs the cooldown to be over, the menus closed and holdSize under 1.
        // nextHoldTime starts at 0, so the first step lands on the first held frame. With the
        // defaults, 0.3 grows to about 1 after seven steps, one per second.
        if (Input.GetButton("Fire1") && Time.time > timeToFire && checkMenu.menusAway && holdSize <1)
        {
            m_Anim.SetBool("GunCharging", true);
            if (nextHoldTime < Time.time)
            {
                holdSize += 0.1f;
                nextHoldTime = Time.time + holdInterval;
            }
        }

        // Release fires whatever size has been charged, even the minimum; the size and the
        // cooldown are reset only on a release that actually fires.
        if (Input.GetButtonUp("Fire1") && Time.time > timeToFire && checkMenu.menusAway)
        {
            Shoot();
            cam2DFollow.ScreenShakeSmall(0.06f);
            holdSize = lowestBeamSize;
            // Example: fireRateChanger 1 and fireRate 0.3 give a cooldown of 1 / 0.3 ≈ 3.33
            // seconds, which also blocks charging.
            timeToFire = Time.time + 1 / (PlayerStats.instance.fireRateChanger * fireRate);
        }
    }

    void Shoot()
    {
        m_Anim.SetBool("GunCharging", false);
        if (!gunJam)
        {
            var clone = Instantiate(BulletPrefab, firePoint.position, firePoint.rotation);
            var beam = clone.GetComponent<ChargeLaserGunMoveTrail>();
            beam.sizeModifier = holdSize;
        }

        if (gunJam)
        {
            // A jammed beam starts at barrelStart but keeps firePoint's rotation and the charged
            // size.
            var clone = Instantiate(BulletPrefab, barrelStart.position, firePoint.rotation);
            var beam = clone.GetComponent<ChargeLaserGunMoveTrail>();
            beam.sizeModifier = holdSize;
        }

        m_Anim.SetTrigger("Shot");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Each of the four tags adds a collider only if it is absent, so no collider is listed
        // twice and a single exit removes it.
        if (collision.CompareTag("EnemyBody"))
        {
            if (!gunJammedSources.Contains(collision))
            {
                gunJammedSources.Add(collision);
            }
        }

        if (collision.CompareTag("EnemyHead"))
        {
            if (!gunJammedSources.Contains(collision))
            {
                gunJammedSources.Add(collision);
            }
        }

        if (collision.CompareTag("Obstacle"))
        {
            if (!gunJammedSources.Contains(collision))
            {
                gunJammedSources.Add(collision);
            }
        }

        if (collision.CompareTag("Building"))
        {
            if (!gunJammedSources.Contains(collision))
            {
                gunJammedSources.Add(collision);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("EnemyBody"))
        {
            if (gunJammedSources.Contains(collision))
            {
                gunJammedSources.Remove(collision);
            }
        }

        if (collision.CompareTag("EnemyHead"))
        {
            if (gunJammedSources.Contains(collision))
            {
                gunJammedSources.Remove(collision);
            }
        }

        if (collision.CompareTag("Obstacle"))
        {
            if (gunJammedSources.Contains(collision))
            {
                gunJammedSources.Remove(collision);
            }
        }

        if (collision.CompareTag("Building"))
        {
            if (gunJammedSources.Contains(collision))
            {
                gunJammedSources.Remove(collision);
            }
        }
    }
}
