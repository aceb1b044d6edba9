/*
 * Runs the tutorial's munitions market: it finds the market panel under the upgrade slot tracker,
 * toggles it open and shut, fills it with up to six random upgrade cards for the player's first
 * weapon, and drops named cards from its pools. Awake publishes the static instance. Start must
 * run before the other methods because it looks up the panel and its contents. The card lists are
 * shared state: RemoveCard shrinks them, so later draws in OpenMunitionsFirstTime no longer offer
 * those cards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class MunitionsMarketTutorial : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach this component; a later Awake on another copy would
    /// overwrite it.
    /// </summary>
    public static MunitionsMarketTutorial instance;

    /// <summary>
    /// Card prefab pools, one per first weapon, filled in the Inspector; each draw combines one of
    /// these with statCards.
    /// </summary>
    public List<GameObject> goldenRevolverCards = new List<GameObject>();
    public List<GameObject> grenadeLauncherCards = new List<GameObject>();
    public List<GameObject> RPGCards = new List<GameObject>();
    public List<GameObject> shotgunCards = new List<GameObject>();
    public List<GameObject> throwingKnifeCards = new List<GameObject>();
    public List<GameObject> tommygunCards = new List<GameObject>();
    public List<GameObject> qiBlasterCards = new List<GameObject>();
    public List<GameObject> winchesterCards = new List<GameObject>();
    /// <summary>
    /// Generic cards added to the draw pool whatever the weapon is.
    /// </summary>
    public List<GameObject> statCards = new List<GameObject>();

    [HideInInspector]
    public GameObject munitionsParent;

    [HideInInspector]
    public Transform upgradeContents;

    /// <summary>
    /// Stays null when no AudioManager exists at Start, in which case only a log line is written.
    /// </summary>
    AudioManager audioManager;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        if (AudioManager.instance == null)
        {
            Debug.Log("AudioManager not found");
        }
        else
        {
            audioManager = AudioManager.instance;
        }

        // Looks up the panel by child name under the tracker's transform; needs
        // UpgradeSlotTracker.instance to be set by this point, and Find returns null if the child
        // is missing, so .gameObject would then throw.
        munitionsParent = UpgradeSlotTracker.instance.transform.Find("MunitionsMarket").gameObject;
        // Drawn cards are instantiated under this transform, one level below the panel itself.
        upgradeContents = munitionsParent.transform.Find("UpgradeContents");
    }

    /// <summary>
    /// Toggle: a press closes the panel if it is showing and opens it otherwise, playing the button
    /// sound either way.
    /// </summary>
    public void OpenMunitions()
    {
        audioManager.PlaySound("MenuButtonPress");
        if(munitionsParent.activeSelf == true)
        {
            munitionsParent.SetActive(false);
            return;
        }
        else
        {
            munitionsParent.SetActive(true);
        }
    }

    /// <summary>
    /// Rebuilds the shown cards for the weapon named by PlayerStatsTutorial.instance.Weapon1; the
    /// name is matched exactly against eight strings, and if none match the contents stay empty
    /// after clearing.
    /// </summary>
    public void OpenMunitionsFirstTime()
    {
        // Clears cards from any earlier call; Unity's Destroy takes effect at the end of the
        // frame, so the old children still exist while the new ones are added.
        foreach (Transform child in upgradeContents)
        {
            Destroy(child.gameObject);
        }

        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "GoldenRevolver")
        {
            // A temporary pool lets the draw remove entries without touching the field lists.
            List<GameObject> cards = new List<GameObject>();
            cards.AddRange(goldenRevolverCards);
            cards.AddRange(statCards);
            // Draws without replacement: each pick leaves the pool, so no prefab repeats unless it
            // is listed twice. With a pool of 4, all 4 are placed and the last two passes do
            // nothing; with 10, six are placed.
            for (int i = 0; i < 6; i++)
            {
                if (cards.Count > 0)
                {
                    // The integer overload of Random.Range excludes the upper bound, giving an
                    // index from 0 to Count - 1.
                    int rand = Random.Range(0, cards.Count);
                    Instantiate(cards[rand], upgradeContents);
                    cards.RemoveAt(rand);
                }
            }
            return;
        }

        // The remaining branches repeat the same draw with the matching weapon's list.
        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "GrenadeLauncher")
        {
            List<GameObject> cards = new List<GameObject>();
            cards.AddRange(grenadeLauncherCards);
            cards.AddRange(statCards);
            for (int i = 0; i < 6; i++)
            {
                if (cards.Count > 0)
                {
                    int rand = Random.Range(0, cards.Count);
                    Instantiate(cards[rand], upgradeContents);
                    cards.RemoveAt(rand);
                }
            }
            return;
        }

        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "RPG")
        {
            List<GameObject> cards = new List<GameObject>();
            cards.AddRange(RPGCards);
            cards.AddRange(statCards);
            for (int i = 0; i < 6; i++)
            {
                if (cards.Count > 0)
                {
                    int rand = Random.Range(0, cards.Count);
                    Instantiate(cards[rand], upgradeContents);
                    cards.RemoveAt(rand);
                }
            }
            return;
        }

        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "Shotgun")
        {
            List<GameObject> cards = new List<GameObject>();
            cards.AddRange(shotgunCards);
            cards.AddRange(statCards);
            for (int i = 0; i < 6; i++)
            {
                if (cards.Count > 0)
                {
                    int rand = Random.Range(0, cards.Count);
                    Instantiate(cards[rand], upgradeContents);
                    cards.RemoveAt(rand);
                }
            }
            return;
        }

        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "ThrowingKnife")
        {
            List<GameObject> cards = new List<GameObject>();
            cards.AddRange(throwingKnifeCards);
            cards.AddRange(statCards);
            for (int i = 0; i < 6; i++)
            {
                if (cards.Count > 0)
                {
                    int rand = Random.Range(0, cards.Count);
                    Instantiate(cards[rand], upgradeContents);
                    cards.RemoveAt(rand);
                }
            }
            return;
        }

        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "Tommygun")
        {
            List<GameObject> cards = new List<GameObject>();
            cards.AddRange(tommygunCards);
            cards.AddRange(statCards);
            for (int i = 0; i < 6; i++)
            {
                if (cards.Count > 0)
                {
                    int rand = Random.Range(0, cards.Count);
                    Instantiate(cards[rand], upgradeContents);
                    cards.RemoveAt(rand);
                }
            }
            return;
        }

        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "QiBlaster")
        {
            List<GameObject> cards = new List<GameObject>();
            cards.AddRange(qiBlasterCards);
            cards.AddRange(statCards);
            for (int i = 0; i < 6; i++)
            {
                if (cards.Count > 0)
                {
                    int rand = Random.Range(0, cards.Count);
                    Instantiate(cards[rand], upgradeContents);
                    cards.RemoveAt(rand);
                }
            }
            return;
        }

        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "Winchester")
        {
            List<GameObject> cards = new List<GameObject>();
            cards.AddRange(winchesterCards);
            cards.AddRange(statCards);
            for (int i = 0; i < 6; i++)
            {
                if (cards.Count > 0)
                {
                    int rand = Random.Range(0, cards.Count);
                    Instantiate(cards[rand], upgradeContents);
                    cards.RemoveAt(rand);
                }
            }
            return;
        }
    }

    /// <summary>
    /// Drops entries whose prefab name equals card from all nine pools, so a later
    /// OpenMunitionsFirstTime call cannot offer them; names are compared on the prefabs in the
    /// lists, not on instantiated copies.
    /// </summary>
    public void RemoveCard(string card)
    {
        for (int i = 0; i < goldenRevolverCards.Count; i++)
        {
            if (goldenRevolverCards[i].name == card)
            {
                goldenRevolverCards.RemoveAt(i);
            }
        }

        for (int i = 0; i < grenadeLauncherCards.Count; i++)
        {
            if (grenadeLauncherCards[i].name == card)
            {
                grenadeLauncherCards.RemoveAt(i);
            }
        }

        for (int i = 0; i < RPGCards.Count; i++)
        {
            if (RPGCards[i].name == card)
            {
                RPGCards.RemoveAt(i);
            }
        }

        for (int i = 0; i < shotgunCards.Count; i++)
        {
            if (shotgunCards[i].name == card)
            {
                shotgunCards.RemoveAt(i);
            }
        }

        for (int i = 0; i < throwingKnifeCards.Count; i++)
        {
            if (throwingKnifeCards[i].name == card)
            {
                throwingKnifeCards.RemoveAt(i);
            }
        }

        for (int i = 0; i < tommygunCards.Count; i++)
        {
            if (tommygunCards[i].name == card)
            {
                tommygunCards.RemoveAt(i);
            }
        }

        for (int i = 0; i < qiBlasterCards.Count; i++)
        {
            if (qiBlasterCards[i].name == card)
            {
                qiBlasterCards.RemoveAt(i);
            }
        }

        for (int i = 0; i < winchesterCards.Count; i++)
        {
            if (winchesterCards[i].name == card)
            {
                winchesterCards.RemoveAt(i);
            }
        }

        // Stat cards are shared across weapons, so removing one here removes it from every
        // weapon's draw.
        for (int i = 0; i < statCards.Count; i++)
        {
            if (statCards[i].name == card)
            {
                statCards.RemoveAt(i);
            }
        }
    }
}
