/*
 * Builds a panel of upgrade cards for the player's current primary weapon, and keeps per-weapon
 * and shared card pools in serialized prefab lists. Awake publishes a static instance, Start finds
 * the panel and its card container under UpgradeSlotTracker's object, and OpenMunitions shows or
 * hides that panel. OpenMunitionsFirstTime clears the container and places up to six distinct
 * cards, drawn at random from the weapon's pool merged with statCards; the weapon is matched by
 * its GameObject name. RemoveCard takes a named card out of those same pools, so later draws no
 * longer offer it. Both methods read PlayerStats.instance.Weapon1 on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a scene object. The card lists are filled in the Inspector with prefabs, and the two
/// hidden fields are set at runtime in Start.
/// </summary>
public class MunitionsMarket : MonoBehaviour
{
    /// <summary>
    /// Global access point assigned in Awake; if several of these components exist, the one whose
    /// Awake runs last is kept.
    /// </summary>
    public static MunitionsMarket instance;

    /// <summary>
    /// Hidden from the Inspector because Start overwrites it with the child found by name, so any
    /// Inspector value would be discarded.
    /// </summary>
    [HideInInspector]
    public GameObject munitionsParent;
    /// <summary>
    /// Container that card instances are parented to; OpenMunitionsFirstTime destroys its children
    /// and refills it.
    /// </summary>
    [HideInInspector]
    public Transform upgradeContents;

    /// <summary>
    /// Set only when AudioManager.instance existed during Start; OpenMunitions calls PlaySound on
    /// it without a null check.
    /// </summary>
    private AudioManager audioManager;

    // All cards available for each weapon
    public List<GameObject> goldenRevolverCards = new List<GameObject>();
    public List<GameObject> grenadeLauncherCards = new List<GameObject>();
    public List<GameObject> RPGCards = new List<GameObject>();
    public List<GameObject> shotgunCards = new List<GameObject>();
    public List<GameObject> throwingKnifeCards = new List<GameObject>();
    public List<GameObject> tommygunCards = new List<GameObject>();
    public List<GameObject> qiBlasterCards = new List<GameObject>();
    public List<GameObject> winchesterCards = new List<GameObject>();
    public List<GameObject> M8Cards = new List<GameObject>();
    public List<GameObject> AnvilCards = new List<GameObject>();
    public List<GameObject> FartGunCards = new List<GameObject>();
    public List<GameObject> RayGunCards = new List<GameObject>();
    public List<GameObject> FireCrackerCards = new List<GameObject>();
    public List<GameObject> PiPaCards = new List<GameObject>();
    public List<GameObject> RainbowShooterCards = new List<GameObject>();
    public List<GameObject> MaJiangLauncherCards = new List<GameObject>();
    /// <summary>
    /// Shared by every weapon: each draw merges this pool with the weapon's own list, and
    /// RemoveCard searches it whatever the weapon is.
    /// </summary>
    public List<GameObject> statCards = new List<GameObject>();


    /// <summary>
    /// Setting the instance in Awake lets other components use MunitionsMarket.instance in their
    /// Start, which Unity runs after all Awake calls of objects active at scene load.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // A missing manager is only logged, so Start goes on to look up the panel below.
        if(AudioManager.instance == null)
        {
            Debug.Log("AudioManager not found");
        }
        else
            audioManager = AudioManager.instance;

        // Transform.Find matches a child by name and returns null when there is none, in which
        // case .gameObject throws. UpgradeSlotTracker.instance must already be set when this Start
        // runs.
        munitionsParent = UpgradeSlotTracker.instance.transform.Find("MunitionsMarket").gameObject;

        // Searched under the panel found above, so that panel must have a child named
        // UpgradeContents.
        upgradeContents = munitionsParent.transform.Find("UpgradeContents");
    }

    /// <summary>
    /// Works as a toggle: a second press hides the panel again. The cards inside the panel are not
    /// changed here.
    /// </summary>
    public void OpenMunitions()
    {
        // The sound plays on both opening and closing, because it runs before the state check.
        audioManager.PlaySound("MenuButtonPress");

        // activeSelf reads the panel's own flag, not whether its parents are active.
        if (munitionsParent.activeSelf)
        {
            munitionsParent.SetActive(false);
            return;
        }

        munitionsParent.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the offer from scratch. Nothing here records an earlier call, so each call destroys
    /// the current cards and draws a new set. Only the first branch whose name matches runs, and
    /// each branch ends with return. If the weapon name matches no branch, the container is left
    /// empty with no new cards.
    /// </summary>
    public void OpenMunitionsFirstTime()
    {
        // Destroy is deferred until the end of the frame, so enumerating the container's children
        // while destroying them works. The old cards are still its children for the rest of this
        // call, while the new ones are added.
        foreach(Transform card in upgradeContents)
        {
            Destroy(card.gameObject);
        }

        // Golden Revolver
        if (PlayerStats.instance.Weapon1.gameObject.name == "GoldenRevolver")
        {
            // A fresh working list lets the draw remove entries without touching the serialized
            // pools; only prefab references are copied into it.
            List<GameObject> allGoldenCards = new List<GameObject>();
            allGoldenCards.AddRange(goldenRevolverCards);
            allGoldenCards.AddRange(statCards);

            // Draws without replacement. For example, 4 weapon cards plus 3 stat cards give 7
            // candidates: six are placed and one is left out. With only 4 candidates, the last two
            // passes find the list empty and add nothing.
            for (int i = 0; i < 6; i++)
            {
                // Stops the remaining passes from indexing an empty list when the two pools
                // together hold fewer than six cards.
                if (allGoldenCards.Count > 0)
                {
                    // The int overload of Random.Range excludes the upper bound, so with Count 7,
                    // rand is 0 to 6, a valid index.
                    int rand = Random.Range(0, allGoldenCards.Count);
                    Instantiate(allGoldenCards[rand], upgradeContents);
                    // Removing the picked slot keeps it from being drawn twice. A prefab listed
                    // twice across the pools can still appear twice.
                    allGoldenCards.RemoveAt(rand);
                }
            }

            // Once a weapon has matched, returning skips all the later name checks.
            return;
        }
        // Grenade Launcher
        if (PlayerStats.instance.Weapon1.gameObject.name == "GrenadeLauncher")
        {
            // Same draw as the Golden Revolver branch, using the grenade launcher's pool.
            List<GameObject> allGrenadeCards = new List<GameObject>();
            allGrenadeCards.AddRange(grenadeLauncherCards);
            allGrenadeCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allGrenadeCards.Count > 0)
                {
                    int rand = Random.Range(0, allGrenadeCards.Count);
                    Instantiate(allGrenadeCards[rand], upgradeContents);
                    allGrenadeCards.RemoveAt(rand);
                }
            }

            return;
        }
        // RPG
        if (PlayerStats.instance.Weapon1.gameObject.name == "RPG")
        {
            List<GameObject> allRPGCards = new List<GameObject>();
            allRPGCards.AddRange(RPGCards);
            allRPGCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allRPGCards.Count > 0)
                {
                    int rand = Random.Range(0, allRPGCards.Count);
                    Instantiate(allRPGCards[rand], upgradeContents);
                    allRPGCards.RemoveAt(rand);
                }
            }

            return;
        }
        // Shotgun
        if (PlayerStats.instance.Weapon1.gameObject.name == "Shotgun")
        {
            List<GameObject> allShotgunCards = new List<GameObject>();
            allShotgunCards.AddRange(shotgunCards);
            allShotgunCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allShotgunCards.Count > 0)
                {
                    int rand = Random.Range(0, allShotgunCards.Count);
                    Instantiate(allShotgunCards[rand], upgradeContents);
                    allShotgunCards.RemoveAt(rand);
                }
            }

            return;
        }
        // Throwing Knife
        if (PlayerStats.instance.Weapon1.gameObject.name == "ThrowingKnife")
        {
            List<GameObject> allKnifeCards = new List<GameObject>();
            allKnifeCards.AddRange(throwingKnifeCards);
            allKnifeCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allKnifeCards.Count > 0)
                {
                    int rand = Random.Range(0, allKnifeCards.Count);
                    Instantiate(allKnifeCards[rand], upgradeContents);
                    allKnifeCards.RemoveAt(rand);
                }
            }

            return;
        }
        // Tommygun
        if (PlayerStats.instance.Weapon1.gameObject.name == "Tommygun")
        {
            List<GameObject> allTommyCards = new List<GameObject>();
            allTommyCards.AddRange(tommygunCards);
            allTommyCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allTommyCards.Count > 0)
                {
                    int rand = Random.Range(0, allTommyCards.Count);
                    Instantiate(allTommyCards[rand], upgradeContents);
                    allTommyCards.RemoveAt(rand);
                }
            }

            return;
        }
        // Qi Blaster
        if (PlayerStats.instance.Weapon1.gameObject.name == "QiBlaster")
        {
            List<GameObject> allQiCards = new List<GameObject>();
            allQiCards.AddRange(qiBlasterCards);
            allQiCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allQiCards.Count > 0)
                {
                    int rand = Random.Range(0, allQiCards.Count);
                    Instantiate(allQiCards[rand], upgradeContents);
                    allQiCards.RemoveAt(rand);
                }
            }

            return;
        }
        // The branches from here on all name their list allCards. Each is scoped to its own if
        // block, so the names do not clash.
        if (PlayerStats.instance.Weapon1.gameObject.name == "Winchester")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(winchesterCards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "M8")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(M8Cards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "Anvil")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(AnvilCards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "FartGun")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(FartGunCards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "RayGun")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(RayGunCards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "FireCracker")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(FireCrackerCards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "PiPa")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(PiPaCards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "RainbowShooter")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(RainbowShooterCards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "MaJiangLauncher")
        {
            List<GameObject> allCards = new List<GameObject>();
            allCards.AddRange(MaJiangLauncherCards);
            allCards.AddRange(statCards);

            for (int i = 0; i < 6; i++)
            {
                if (allCards.Count > 0)
                {
                    int rand = Random.Range(0, allCards.Count);
                    Instantiate(allCards[rand], upgradeContents);
                    allCards.RemoveAt(rand);
                }
            }

            return;
        }


    }

    // Remove cards based on weapon type
    public void RemoveCard(string card)
    {
        // card is compared with the prefab names in the lists using exact, case-sensitive string
        // equality. Only one weapon name can match Weapon1, so at most one weapon list is
        // searched. The weapon branches do not return, so statCards is searched afterwards as
        // well. Removal edits the serialized lists, so the card stays out of every later
        // OpenMunitionsFirstTime draw while this component lives. A name found in no list changes
        // nothing.
        if (PlayerStats.instance.Weapon1.gameObject.name == "M8")
        {
            // The scan goes on after a removal, unlike the stat-card loop at the end, which stops
            // at its first match.
            for (int i = 0; i < M8Cards.Count; i++)
                if (M8Cards[i].name == card)
                    M8Cards.RemoveAt(i);
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "Anvil")
        {
            for (int i = 0; i < AnvilCards.Count; i++)
                if (AnvilCards[i].name == card)
                    AnvilCards.RemoveAt(i);
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "FartGun")
        {
            for (int i = 0; i < FartGunCards.Count; i++)
                if (FartGunCards[i].name == card)
                    FartGunCards.RemoveAt(i);
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "RayGun")
        {
            for (int i = 0; i < RayGunCards.Count; i++)
                if (RayGunCards[i].name == card)
                    RayGunCards.RemoveAt(i);
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "FireCracker")
        {
            for (int i = 0; i < FireCrackerCards.Count; i++)
                if (FireCrackerCards[i].name == card)
                    FireCrackerCards.RemoveAt(i);
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "PiPa")
        {
            for (int i = 0; i < PiPaCards.Count; i++)
                if (PiPaCards[i].name == card)
                    PiPaCards.RemoveAt(i);
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "RainbowShooter")
        {
            for (int i = 0; i < RainbowShooterCards.Count; i++)
                if (RainbowShooterCards[i].name == card)
                    RainbowShooterCards.RemoveAt(i);
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "MaJiangLauncher")
        {
            for (int i = 0; i < MaJiangLauncherCards.Count; i++)
                if (MaJiangLauncherCards[i].name == card)
                    MaJiangLauncherCards.RemoveAt(i);
        }
        if (PlayerStats.instance.Weapon1.gameObject.name == "Winchester")
        {
            for (int i = 0; i < winchesterCards.Count; i++)
                if (winchesterCards[i].name == card)
                    winchesterCards.RemoveAt(i);
        }
        // Golden Revolver
        if (PlayerStats.instance.Weapon1.gameObject.name == "GoldenRevolver")
        {
            // Same search as the other weapon branches, on the golden revolver's list; the order
            // of the branches does not matter, since only one can match.
            for (int i = 0; i < goldenRevolverCards.Count; i++)
                if (goldenRevolverCards[i].name == card)
                    goldenRevolverCards.RemoveAt(i);
        }

        // Grenade Launcher
        if (PlayerStats.instance.Weapon1.gameObject.name == "GrenadeLauncher")
        {
            for (int i = 0; i < grenadeLauncherCards.Count; i++)
                if (grenadeLauncherCards[i].name == card)
                    grenadeLauncherCards.RemoveAt(i);
        }

        // RPG
        if (PlayerStats.instance.Weapon1.gameObject.name == "RPG")
        {
            for (int i = 0; i < RPGCards.Count; i++)
                if (RPGCards[i].name == card)
                    RPGCards.RemoveAt(i);
        }

        // Shotgun
        if (PlayerStats.instance.Weapon1.gameObject.name == "Shotgun")
        {
            for (int i = 0; i < shotgunCards.Count; i++)
                if (shotgunCards[i].name == card)
                    shotgunCards.RemoveAt(i);
        }

        // Throwing Knife
        if (PlayerStats.instance.Weapon1.gameObject.name == "ThrowingKnife")
        {
            for (int i = 0; i < throwingKnifeCards.Count; i++)
                if (throwingKnifeCards[i].name == card)
                    throwingKnifeCards.RemoveAt(i);
        }

        // Tommygun
        if (PlayerStats.instance.Weapon1.gameObject.name == "Tommygun")
        {
            for (int i = 0; i < tommygunCards.Count; i++)
                if (tommygunCards[i].name == card)
                    tommygunCards.RemoveAt(i);
        }

        // Qi Blaster
        if (PlayerStats.instance.Weapon1.gameObject.name == "QiBlaster")
        {
            for (int i = 0; i < qiBlasterCards.Count; i++)
                if (qiBlasterCards[i].name == card)
                    qiBlasterCards.RemoveAt(i);
        }

        // stat cards are offered with every weapon
        for (int i = 0; i < statCards.Count; i++)
        {
            // Stat cards are matched by the same name, so a weapon card and a stat card that share
            // a name are both removed in one call.
            if (statCards[i].name == card)
            {
                // This takes the card out of the shared pool for every weapon, not only the
                // current one.
                statCards.RemoveAt(i);
                // Returning here removes only the first stat card with this name.
                return;
            }
        }
    }
}
