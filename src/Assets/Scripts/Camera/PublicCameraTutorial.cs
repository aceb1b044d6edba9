using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// Tutorial counterpart of PublicCamera: same panning and shakes, but no hijack or panning flag,
/// and AllIn sets up no sounds or respawn points.
/// </summary>
public class PublicCameraTutorial : MonoBehaviour
{
    // to the player, the player is only in one zone, the hub/respawn zone
    // the player can think of it as a collagen of these zones, where they die and respawn whenever it happens

    public static PublicCameraTutorial instance;
    public List<Transform> cameraSpots;

    /// <summary>
    /// -1 means no target yet, so nothing pans until the first AllIn.
    /// </summary>
    public int cameraTarget = -1;
    /// <summary>
    /// Starts at 1 so the first unused shop spawns weapons and later ones spawn upgrades.
    /// </summary>
    private int shopCount = 1;
    public float panSpeed;
    [SerializeField]
    private ZoneMoverTutorial zoneMover;

    [SerializeField]
    private Animator camAnim;

    private float smallShakeEnd;
    private float medShakeEnd;
    private float largeShakeEnd;

    private void FixedUpdate()
    {
        if (cameraTarget >= 0)
        {
            // Moves only right, by panSpeed per physics step; the zone mover is enabled on every
            // step at or past the target.
            if (transform.position.x < cameraSpots[cameraTarget].position.x)
            {
                transform.position = transform.position + new Vector3(panSpeed, 0, 0);
            }
            else
            {
                zoneMover.gameObject.SetActive(true);
            }
        }

        if (smallShakeEnd > Time.time)
        {
            if (!camAnim.GetBool("SmallScreenShaking"))
            {
                camAnim.SetBool("SmallScreenShaking", true);
            }
        }
        else
        {
            if (camAnim.GetBool("SmallScreenShaking"))
            {
                camAnim.SetBool("SmallScreenShaking", false);
            }
        }

        if (medShakeEnd > Time.time)
        {
            if (!camAnim.GetBool("MedScreenShaking"))
            {
                camAnim.SetBool("MedScreenShaking", true);
            }
        }
        else
        {
            if (camAnim.GetBool("MedScreenShaking"))
            {
                camAnim.SetBool("MedScreenShaking", false);
            }
        }

        if (largeShakeEnd > Time.time)
        {
            if (!camAnim.GetBool("LargeScreenShaking"))
            {
                camAnim.SetBool("LargeScreenShaking", true);
                return;
            }
        }
        else
        {
            if (camAnim.GetBool("LargeScreenShaking"))
            {
                camAnim.SetBool("LargeScreenShaking", false);
            }
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("public camera already found");
        }
    }

    // a command that allows a player to advance, that checks for whatever occurence they need to pass to get to that step. 
    // Locking the game until condition is met.
    public void AllIn()
    {
        // the player can move  if they have not already reached the end
        if (cameraTarget < cameraSpots.Count - 1)
        {
            // The guard keeps this index in range; an empty list makes AllIn do nothing.
            cameraTarget++;

            // if we are moving into a new zone, if it is a shop, we make the shop
            if (cameraSpots[cameraTarget].GetComponent<ShopZone>() != null)
            {
                ShopZone shopScript = cameraSpots[cameraTarget].GetComponent<ShopZone>();

                if (shopScript.used == false)
                {
                    MakeShop(shopScript);
                    shopScript.used = true;
                    // Incremented after MakeShop, so that call still sees the count from before
                    // this shop.
                    shopCount++;
                    // Refills the single tutorial player's health once, when a new shop is built.
                    GameMasterTutorial.gm.playerStats.curHealth = GameMasterTutorial.gm.playerStats.maxHealth;
                }
            }
        }
    }

    public void ScreenShakeSmall(float x)
    {
        // Only ever extends a shake end time, never shortens one.
        if (Time.time + x > smallShakeEnd)
        {
            smallShakeEnd = Time.time + x;
        }
    }

    public void ScreenShakeMed(float x)
    {
        if (Time.time + x > medShakeEnd)
        {
            medShakeEnd = Time.time + x;
        }
    }

    public void ScreenShakeLarge(float x)
    {
        if (Time.time + x > largeShakeEnd)
        {
            largeShakeEnd = Time.time + x;
        }
    }

    // the weapon shop and upgrade shop function independently as long as each one at the right time has the pickupdatabase and an SO. 
    private void MakeShop(ShopZone shopScript)
    {
        // decide whether the upgrade or weapon callout should occur

        if (shopCount == 1)
        {
            shopScript.SpawnWeapons();
        }
        else
        {
            shopScript.SpawnUpgrades();
        }
    }
}
