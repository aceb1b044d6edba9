/*
 * Builds a random level identically on every peer: only the server draws, for each prefab pool, a
 * set of distinct indices into synced lists, then a boss index, and raises readyToSpawn last. Each
 * peer's Update sees readyToSpawn and calls MakeLevel once, which instantiates the chosen prefabs
 * left to right from a running x cursor. With an AccordionCamera present, zones chain end to end
 * through each prefab's EndSpot child and include platform tiers and typed shops; otherwise, with
 * a PublicCamera, zones sit a fixed step apart and each is appended to the camera's spot list. The
 * loading screen is switched on in Start and off after building, and BossKilled shows the victory
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;

public class ProceduralLevelMaker : NetworkBehaviour
{
    // sets up the backbone for the level, ensuring all players into the same setup
    public static ProceduralLevelMaker instance;

    /// <summary>
    /// Shop prefab placed three times, after the tier 1, tier 2 and tier 3 content; only the
    /// accordion layout sets a weapons or upgrades flag on its ShopZone.
    /// </summary>
    [SerializeField]
    private GameObject shopZone;

    /// <summary>
    /// Every pool must hold at least as many prefabs as its count field, because indices are drawn
    /// without repeats and an empty draw list makes the pick throw.
    /// </summary>
    [SerializeField]
    private List<GameObject> tier0First; //this is the area where the player starts, relatively easy
    [SerializeField]
    private List<GameObject> tier0Second;
    [SerializeField]
    private List<GameObject> tier0Third;
    /// <summary>
    /// Platform pools are laid only in the accordion layout; the public camera layout skips them,
    /// though their indices are still drawn on the server.
    /// </summary>
    [SerializeField]
    private List<GameObject> tier1platform;
    [SerializeField]
    private List<GameObject> tier1;
    [SerializeField]
    private List<GameObject> tier2platform;
    [SerializeField]
    private List<GameObject> tier2;
    [SerializeField]
    private List<GameObject> tier3platform;
    [SerializeField]
    private List<GameObject> tier3;

    /// <summary>
    /// Exactly one boss is spawned, picked from this list, so it must not be empty.
    /// </summary>
    [SerializeField]
    private List<GameObject> boss;

    // the player start point, this is when they spawn when moving to a new zone
    [SerializeField]
    private Transform startingPoint;

    // the amount of each group
    [SerializeField]
    private int tier1PlatCount;
    [SerializeField]
    private int tier2PlatCount;
    [SerializeField]
    private int tier3PlatCount;

    // the measurements we use to determine where to spawn next
    [SerializeField]
    private int incrementPerZone = 20;
    /// <summary>
    /// Every zone is placed at this y and at z 0.
    /// </summary>
    [SerializeField]
    private int height = -1;
    /// <summary>
    /// The inspector value is replaced in Start; from then on this is the cursor holding the x
    /// where the next zone goes.
    /// </summary>
    [SerializeField]
    private int xZone = 180;

    // the amounts of each that will appear in the stage
    [SerializeField]
    private int tier0FirstCount = 1;
    [SerializeField]
    private int tier0SecondCount = 1;
    [SerializeField]
    private int tier0ThirdCount = 1;
    [SerializeField]
    private int tier1Count = 5;
    [SerializeField]
    private int tier2Count = 5;
    [SerializeField]
    private int tier3Count = 5;

    /// <summary>
    /// Copied into the GameOverText label by BossKilled.
    /// </summary>
    public string victoryLine = "Victory!!";

    /// <summary>
    /// Set only by the server at the end of DetermineLevel; synced to clients, and any peer that
    /// reads it true builds the level in Update.
    /// </summary>
    [SyncVar]
    public bool readyToSpawn = false;
    /// <summary>
    /// Index into boss, drawn on the server and synced so every peer spawns the same boss.
    /// </summary>
    [SyncVar]
    private int bossChoice;

    // syncarrays used to control spawning and checking what is yet to spawn
    private readonly SyncListInt tier0FirstChoice = new SyncListInt();
    /// <summary>
    /// Each list holds indices into its matching prefab pool, in the order the zones will be laid
    /// out.
    /// </summary>
    private readonly SyncListInt tier0SecondChoice = new SyncListInt();
    private readonly SyncListInt tier0ThirdChoice = new SyncListInt();
    private readonly SyncListInt tier1PlatChoice = new SyncListInt();
    private readonly SyncListInt tier1Choice = new SyncListInt();
    private readonly SyncListInt tier2PlatChoice = new SyncListInt();
    private readonly SyncListInt tier2Choice = new SyncListInt();
    private readonly SyncListInt tier3PlatChoice = new SyncListInt();
    private readonly SyncListInt tier3Choice = new SyncListInt();


    /// <summary>
    /// The newest maker wins: an existing different instance has its whole GameObject destroyed,
    /// this one takes the slot, and an error is logged.
    /// </summary>
    void Awake()
    {
        if(instance != null)
        {
            if (instance != this)
            {
                Destroy(instance.gameObject);
                instance = this;
                Debug.LogError("level maker already in scene");
            }
        }
        else
        {
            instance = this;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // The loading screen stays up until MakeLevel finishes; a missing SceneLoader is only
        // logged and building still proceeds.
        if (SceneLoader.instance != null)
        {
            SceneLoader.instance.LoadingScreenOn();
        }
        else
        {
            Debug.LogError("Loading Screen Missing");
        }

        // Cursor starts one increment past the start point; the cast truncates, e.g. start x 12.7
        // and increment 20 give 12 + 20 = 32.
        xZone = (int)startingPoint.position.x + incrementPerZone;
        
        // Only the server rolls the layout; clients wait for the synced lists and readyToSpawn
        // before building.
        if (isServer)
        {
            DetermineLevel();
        }
    }

    // this chooses the specifics of this particular level and what will randomly spawn
    private void DetermineLevel()
    {
        // Each block fills a list with every index of one pool, then draws count picks, removing
        // each so it can't repeat. Example: pool of 4, count 2 gives [0,1,2,3]; a roll of 2 takes
        // 2 leaving [0,1,3], a roll of 0 takes 0, so the choices are [2,0].
        List<int> optionChoice = new List<int>(tier0First.Count);

        for (int indexer = 0; indexer < tier0First.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier0FirstCount; iterator++)
        {
            // The integer overload excludes its upper bound, so choice is a valid index while the
            // list still has entries.
            int choice = Random.Range(0, optionChoice.Count);

            tier0FirstChoice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }


        // Same draw for the next pool; each pool gets a fresh list so picks are only unique within
        // one tier.
        optionChoice = new List<int>(tier0Second.Count);

        for (int indexer = 0; indexer < tier0Second.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier0SecondCount; iterator++)
        {
            int choice = Random.Range(0, optionChoice.Count);

            tier0SecondChoice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }


        optionChoice = new List<int>(tier0Third.Count);

        for (int indexer = 0; indexer < tier0Third.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier0ThirdCount; iterator++)
        {
            int choice = Random.Range(0, optionChoice.Count);

            tier0ThirdChoice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }


        optionChoice = new List<int>(tier1platform.Count);

        for (int indexer = 0; indexer < tier1platform.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier1PlatCount; iterator++)
        {
            int choice = Random.Range(0, optionChoice.Count);

            tier1PlatChoice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }


        optionChoice = new List<int>(tier1.Count);

        for (int indexer = 0; indexer < tier1.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier1Count; iterator++)
        {
            int choice = Random.Range(0, optionChoice.Count);

            tier1Choice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }


        optionChoice = new List<int>(tier2platform.Count);

        for (int indexer = 0; indexer < tier2platform.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier2PlatCount; iterator++)
        {
            int choice = Random.Range(0, optionChoice.Count);

            tier2PlatChoice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }


        optionChoice = new List<int>(tier2.Count);

        for (int indexer = 0; indexer < tier2.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier2Count; iterator++)
        {
            int choice = Random.Range(0, optionChoice.Count);

            tier2Choice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }


        optionChoice = new List<int>(tier3platform.Count);

        for (int indexer = 0; indexer < tier3platform.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier3PlatCount; iterator++)
        {
            int choice = Random.Range(0, optionChoice.Count);

            tier3PlatChoice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }


        optionChoice = new List<int>(tier3.Count);

        for (int indexer = 0; indexer < tier3.Count; indexer++)
        {
            optionChoice.Add(indexer);
        }

        for (int iterator = 0; iterator < tier3Count; iterator++)
        {
            int choice = Random.Range(0, optionChoice.Count);

            tier3Choice.Add(optionChoice[choice]);
            optionChoice.RemoveAt(choice);
        }

        // The boss is a single independent pick, so no removal list is needed.
        bossChoice = Random.Range(0, boss.Count);
        // Raised after every choice list and bossChoice are filled; this flag is what starts
        // MakeLevel in Update.
        readyToSpawn = true;
    }

    // after the choices have been made, the level will be build according to what is stored in the arrays
    private void MakeLevel()
    {
        // Two layouts: with an AccordionCamera, zones are chained end to end; otherwise, with a
        // PublicCamera, they are spaced evenly and registered as camera spots. With neither camera
        // nothing is built, but the loading screen is still turned off.
        if (AccordionCamera.instance != null)
        {
            for (int iterator = 0; iterator < tier0FirstCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier0First[tier0FirstChoice[iterator]],
                                                        new Vector3(xZone, height, 0),
                                                            transform.rotation,
                                                                null);

                // The next zone starts incrementPerZone past this prefab's EndSpot, so prefabs of
                // any width keep a fixed gap; e.g. EndSpot at 95.5 and increment 20 give 95 + 20 =
                // 115. Every prefab in these pools needs a direct child named EndSpot.
                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            for (int iterator = 0; iterator < tier0SecondCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier0Second[tier0SecondChoice[iterator]], 
                                                        new Vector3(xZone, height, 0), 
                                                            transform.rotation, 
                                                                null);

                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            for (int iterator = 0; iterator < tier0ThirdCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier0Third[tier0ThirdChoice[iterator]],
                                                        new Vector3(xZone, height, 0),
                                                            transform.rotation,
                                                                null);

                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            // Accordion layout places each tier's platforms before its zones; the same
            // platform-then-zone order repeats for tiers 2 and 3.
            for (int iterator = 0; iterator < tier1PlatCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier1platform[tier1PlatChoice[iterator]], 
                                                        new Vector3(xZone, height, 0), 
                                                            transform.rotation, 
                                                                null);

                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            for (int iterator = 0; iterator < tier1Count; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier1[tier1Choice[iterator]], 
                                                        new Vector3(xZone, height, 0), 
                                                            transform.rotation, 
                                                                null);

                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            // The first shop is flagged for weapons and the two later ones for upgrades; the shop
            // prefab needs a ShopZone component and an EndSpot child.
            GameObject shop;
            shop = Instantiate(shopZone, 
                                new Vector3(xZone, height, 0), 
                                    transform.rotation, 
                                        null);

            shop.GetComponent<ShopZone>().weapons = true;
            xZone = (int)shop.transform.Find("EndSpot").position.x + incrementPerZone;


            for (int iterator = 0; iterator < tier2PlatCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier2platform[tier2PlatChoice[iterator]], 
                                                        new Vector3(xZone, height, 0), 
                                                            transform.rotation, 
                                                                null);

                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            for (int iterator = 0; iterator < tier2Count; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier2[tier2Choice[iterator]], 
                                                        new Vector3(xZone, height, 0), 
                                                            transform.rotation, 
                                                                null);

                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            shop = Instantiate(shopZone, 
                                new Vector3(xZone, height, 0), 
                                    transform.rotation, 
                                        null);

            shop.GetComponent<ShopZone>().upgrades = true;
            xZone = (int)shop.transform.Find("EndSpot").position.x + incrementPerZone;


            for (int iterator = 0; iterator < tier3PlatCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier3platform[tier3PlatChoice[iterator]], 
                                                        new Vector3(xZone, height, 0), 
                                                            transform.rotation, 
                                                                null);

                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            for (int iterator = 0; iterator < tier3Count; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier3[tier3Choice[iterator]], 
                                                        new Vector3(xZone, height, 0), 
                                                            transform.rotation, 
                                                                null);

                xZone = (int)spawnedLevel.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            shop = Instantiate(shopZone, 
                                new Vector3(xZone, height, 0), 
                                    transform.rotation, 
                                        null);

            shop.GetComponent<ShopZone>().upgrades = true;
            xZone = (int)shop.transform.Find("EndSpot").position.x + incrementPerZone;

            // The boss goes last and its EndSpot isn't read, so the cursor just moves one
            // increment past the boss origin.
            Instantiate(boss[bossChoice],
                            new Vector3(xZone, height, 0),
                                transform.rotation,
                                    null);
            xZone = incrementPerZone + xZone;
        }
        else if(PublicCamera.instance != null)
        {
            // In this layout the camera's spot list is the route: each spawned root transform is
            // appended in build order, so spot indices follow placement order.
            PublicCamera cam = PublicCamera.instance;

            for (int iterator = 0; iterator < tier0FirstCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier0First[tier0FirstChoice[iterator]],
                                                        new Vector3(xZone, height, 0),
                                                            transform.rotation,
                                                                null);

                cam.cameraSpots.Add(spawnedLevel.transform);
                // Fixed spacing regardless of prefab width: with a start of 32 and an increment of
                // 20, zones sit at 32, 52, 72 and so on.
                xZone += incrementPerZone;
            }

            for (int iterator = 0; iterator < tier0SecondCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier0Second[tier0SecondChoice[iterator]],
                                                        new Vector3(xZone, height, 0),
                                                            transform.rotation,
                                                                null);

                cam.cameraSpots.Add(spawnedLevel.transform);
                xZone += incrementPerZone;
            }

            for (int iterator = 0; iterator < tier0ThirdCount; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier0Third[tier0ThirdChoice[iterator]],
                                                        new Vector3(xZone, height, 0),
                                                            transform.rotation,
                                                                null);

                cam.cameraSpots.Add(spawnedLevel.transform);
                xZone += incrementPerZone;
            }

            // No platform tiers here, so tier 1 zones follow the tier 0 zones directly.
            for (int iterator = 0; iterator < tier1Count; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier1[tier1Choice[iterator]],
                                                        new Vector3(xZone, height, 0),
                                                            transform.rotation,
                                                                null);

                cam.cameraSpots.Add(spawnedLevel.transform);
                xZone += incrementPerZone;
            }


            // Shops here get no weapons or upgrades flag; they are added to the spot list like any
            // other zone.
            GameObject shop = Instantiate(shopZone,
                                new Vector3(xZone, height, 0),
                                    transform.rotation,
                                        null);

            cam.cameraSpots.Add(shop.transform);
            xZone += incrementPerZone;

            for (int iterator = 0; iterator < tier2Count; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier2[tier2Choice[iterator]],
                                                        new Vector3(xZone, height, 0),
                                                            transform.rotation,
                                                                null);

                cam.cameraSpots.Add(spawnedLevel.transform);
                xZone += incrementPerZone;
            }


            GameObject shop2 = Instantiate(shopZone,
                                new Vector3(xZone, height, 0),
                                    transform.rotation,
                                        null);

            cam.cameraSpots.Add(shop2.transform);
            xZone += incrementPerZone;

            for (int iterator = 0; iterator < tier3Count; iterator++)
            {
                GameObject spawnedLevel = Instantiate(tier3[tier3Choice[iterator]],
                                                        new Vector3(xZone, height, 0),
                                                            transform.rotation,
                                                                null);

                cam.cameraSpots.Add(spawnedLevel.transform);
                xZone += incrementPerZone;
            }

            GameObject shop3 = Instantiate(shopZone,
                                new Vector3(xZone, height, 0),
                                    transform.rotation,
                                        null);

            cam.cameraSpots.Add(shop3.transform);
            xZone += incrementPerZone;

            // The boss becomes the final camera spot.
            GameObject bossLocation = Instantiate(boss[bossChoice],
                                                    new Vector3(xZone, height, 0),
                                                        transform.rotation,
                                                            null);
            cam.cameraSpots.Add(bossLocation.transform);
            xZone = incrementPerZone + xZone;
        }
        // Runs whichever layout branch was taken, including when neither camera exists.
        if (SceneLoader.instance != null)
        {
            SceneLoader.instance.LoadingScreenOff();
        }
    }

    /// <summary>
    /// Per-peer guard so MakeLevel runs once even though readyToSpawn stays true.
    /// </summary>
    private bool spawned = false;

    private void Update()
    {
        if (!spawned && readyToSpawn == true)
        {
            MakeLevel();
            spawned = true;
        }
    }


    // when the universal boss is killed, the victory menu will be enabled
    public void BossKilled()
    {
        // Finds the GameOver child of the CheckMenus singleton by name, marks it as a victory,
        // shows it and replaces its GameOverText with victoryLine; all music is stopped before the
        // Victory sound plays.
        GameObject gameOver = CheckMenus.instance.transform.Find("GameOver").gameObject;

        gameOver.GetComponent<GameOverUI>().victory = true;
        gameOver.SetActive(true);
        gameOver.transform.Find("GameOverText").GetComponent<Text>().text = victoryLine;
        AudioManager.instance.StopAllMusic();
        AudioManager.instance.PlaySound("Victory");
    }
}
