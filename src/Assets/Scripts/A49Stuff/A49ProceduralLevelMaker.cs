/*
 * Lays out a multiplayer level as a row of prefab zones along the x axis, then runs the tier-3 and
 * boss sequence at its end. On the server, Start calls DetermineLevel, which draws non-repeating
 * prefab indices for each tier into synced lists and only then sets readyToSpawn. On every peer,
 * Update sees that flag and calls MakeLevel once, which instantiates the chosen prefabs locally
 * and moves the shared xZone cursor right after each one. FixedUpdate later pans the hijacked
 * camera and spawns mini zones ahead of it. It also spawns two tier-3 enemies one after the other,
 * and when the second is gone it places an upgrade shop and, a second later, the boss zone, again
 * continuing from xZone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.UI;

public class A49ProceduralLevelMaker : NetworkBehaviour
{
    /// <summary>
    /// Cached from AccordionCamera.instance in Start. FixedUpdate moves it and SpawnTier3 positions
    /// enemies relative to it.
    /// </summary>
    private AccordionCamera accordionCam;

    /// <summary>
    /// Static reference set in Awake; when a second maker wakes, the newer one takes this over.
    /// </summary>
    public static A49ProceduralLevelMaker instance;

    /// <summary>
    /// Gap in world units added after each placed zone's end point; in the PublicCamera layout it
    /// is the whole fixed step from one zone to the next.
    /// </summary>
    [SerializeField]
    int incrementPerZone = 20;

    /// <summary>
    /// Y coordinate used for every zone, shop and boss zone placed by this class.
    /// </summary>
    [SerializeField]
    int height = -1;

    /// <summary>
    /// The tier-3 enemy that FixedUpdate watches; once its object is destroyed, Unity's null
    /// comparison makes this read as null, which moves the sequence on.
    /// </summary>
    public Enemy enemyToCheck;
    

    /// <summary>
    /// Running x cursor for the next zone; Start replaces this inspector value with startingPoint's
    /// x plus incrementPerZone, and MakeLevel, FixedUpdate and MakeBossZone keep advancing it.
    /// </summary>
    [SerializeField]
    int xZone = 180;//x position for level gen
    /// <summary>
    /// Text written into GameOverText by BossKilled.
    /// </summary>
    public string victoryLine = "Victory!!";

    //from top to bottom,increment 0 - 3
    #region levelparts

    #region tier0
    [SerializeField]
    private GameObject shopZone;

    [SerializeField]
    List<GameObject> tier0First;

    [SerializeField]
    List<GameObject> tier0Second;

    [SerializeField]
    List<GameObject> tier0Third;

    #endregion

    #region tier1

    [SerializeField]
    List<GameObject> tier1platform;

    [SerializeField]
    List<GameObject> tier1;
    #endregion

    #region tier2

    [SerializeField]
    List<GameObject> tier2platform;
    [SerializeField]
    List<GameObject> tier2;
    #endregion

    #region tier3

    [SerializeField]
    List<GameObject> tier3platform;

    [SerializeField]
    List<GameObject> tier3;

    /// <summary>
    /// Pool for SpawnTier3; each spawn removes its pick, so the two spawns in one run use different
    /// entries and the pool needs at least two.
    /// </summary>
    [SerializeField]
    List<GameObject> tier3Enemies;
    #endregion
    #region boss
    /// <summary>
    /// One entry is chosen through bossChoice and placed by MakeBossZone.
    /// </summary>
    [SerializeField]
    List<GameObject> boss;
    #endregion
    #region miniZone
    /// <summary>
    /// Picked at random, with repeats, by SpawnMiniZone; each prefab needs a child named
    /// EndingPoint.
    /// </summary>
    [SerializeField]
    GameObject[] miniZones;

    #endregion
    #endregion


    /// <summary>
    /// These counts set how many distinct prefabs are drawn from each list; picks are taken without
    /// replacement, so each count must not exceed its list's length.
    /// </summary>
    [SerializeField]
    int tier0FirstCount = 1;

    [SerializeField]
    int tier0SecondCount = 1;

    [SerializeField]
    int tier0ThirdCount = 1;

    [SerializeField]
    int tier1Count = 5; //level pieces count (not including spawn)

    [SerializeField]
    int tier2Count = 5; //level pieces count (not including spawn)

    [SerializeField]
    int tier3Count = 5; //level pieces count (not including spawn)


    /// <summary>
    /// Its x seeds xZone in Start.
    /// </summary>
    [SerializeField]
    Transform startingPoint;

    #region syncvars

    /// <summary>
    /// Set by the server only after every choice list and bossChoice is filled; Update on each peer
    /// builds the level once this reads true.
    /// </summary>
    [SyncVar]
    public bool readyToSpawn;

    [SyncVar]
    int bossChoice;


    /// <summary>
    /// Indices into the matching prefab list in draw order, filled on the server and synced so
    /// every peer instantiates the same layout.
    /// </summary>
    SyncListInt tier0FirstChoice = new SyncListInt();


    SyncListInt tier0SecondChoice = new SyncListInt();


    SyncListInt tier0ThirdChoice = new SyncListInt();


    /// <summary>
    /// Plain serialized value, not synced; MakeLevel on each peer uses its own copy to read
    /// tier1PlatChoice.
    /// </summary>
    [SerializeField]
    int tier1PlatCount;


    SyncListInt tier1PlatChoice = new SyncListInt();


    SyncListInt tier1Choice = new SyncListInt();


    [SerializeField]
    int tier2PlatCount;


    SyncListInt tier2PlatChoice = new SyncListInt();


    SyncListInt tier2Choice = new SyncListInt();


    [SerializeField]
    int tier3PlatCount;


    SyncListInt tier3PlatChoice = new SyncListInt();


    SyncListInt tier3Choice = new SyncListInt();

    #endregion

    /// <summary>
    /// Local guard so MakeLevel runs at most once per instance.
    /// </summary>
    bool spawned;


    /// <summary>
    /// When another maker already exists, the older one's GameObject is destroyed and this one
    /// takes the static reference.
    /// </summary>
    void Awake()
    {
        if (instance != null)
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

    void Start()
    {
        if (SceneLoader.instance != null)
        {
            SceneLoader.instance.LoadingScreenOn(); //for loading screen
        }
        else
        {
            Debug.LogError("Loading Screen Missing");
        }
        accordionCam = AccordionCamera.instance;
        // The int cast truncates: a starting point at x 12.8 with incrementPerZone 20 gives xZone
        // 32.
        xZone = (int)startingPoint.position.x + incrementPerZone;
        // Only the server draws the random layout; clients wait for the synced result through
        // readyToSpawn.
        if (isServer)
        {
            DetermineLevel();
        }
    }

    void DetermineLevel()
    {

        #region tier 0
        #region tier0First
        // Each block builds the index list 0 to n-1, then draws count times with Random.Range(0,
        // remaining), whose upper bound is exclusive, and removes each pick. Example: 4 prefabs
        // and a count of 2 give [0,1,2,3]; index 2 picks prefab 2 and leaves [0,1,3]; index 0 then
        // picks prefab 0, so the choice list is [2,0].
        List<int> myTier0First = new List<int>(tier0First.Count);

        for (int i = 0; i < tier0First.Count; i++)
        {
            myTier0First.Add(i);
        }

        for (int i = 0; i < tier0FirstCount; i++)
        {
            int index = Random.Range(0, myTier0First.Count);
            tier0FirstChoice.Add(myTier0First[index]);
            myTier0First.RemoveAt(index);
        }
        #endregion

        #region tier0Second
        List<int> myTier0Second = new List<int>(tier0Second.Count);
        for (int i = 0; i < tier0Second.Count; i++)
        {
            myTier0Second.Add(i);
        }

        for (int i = 0; i < tier0SecondCount; i++)
        {
            int index = Random.Range(0, myTier0Second.Count);
            tier0SecondChoice.Add(myTier0Second[index]);
            myTier0Second.RemoveAt(index);
        }
        #endregion

        #region tier0Third
        List<int> myTier0Third = new List<int>(tier0Third.Count);
        for (int i = 0; i < tier0Third.Count; i++)
        {
            myTier0Third.Add(i);
        }

        for (int i = 0; i < tier0ThirdCount; i++)
        {
            int index = Random.Range(0, myTier0Third.Count);
            tier0ThirdChoice.Add(myTier0Third[index]);
            myTier0Third.RemoveAt(index);
        }
        #endregion
        #endregion

        #region tier1

        #region tier1Platform
        List<int> myTier1PlatList = new List<int>(tier1platform.Count);

        for (int i = 0; i < tier1platform.Count; i++)
        {
            myTier1PlatList.Add(i);
        }

        for (int i = 0; i < tier1PlatCount; i++)
        {
            int index = Random.Range(0, myTier1PlatList.Count);
            tier1PlatChoice.Add(myTier1PlatList[index]);
            myTier1PlatList.RemoveAt(index);
        }
        #endregion

        #region tier1
        List<int> myTier1List = new List<int>(tier1.Count);

        for (int i = 0; i < tier1.Count; i++)
        {
            myTier1List.Add(i);
        }

        for (int i = 0; i < tier1Count; i++)
        {
            int index = Random.Range(0, myTier1List.Count);
            tier1Choice.Add(myTier1List[index]);
            myTier1List.RemoveAt(index);
        }
        #endregion
        #endregion

        #region tier2

        #region tier2Platform
        List<int> myTier2PlatList = new List<int>(tier2platform.Count);

        for (int i = 0; i < tier2platform.Count; i++)
        {
            myTier2PlatList.Add(i);
        }

        for (int i = 0; i < tier2PlatCount; i++)
        {
            int index = Random.Range(0, myTier2PlatList.Count);
            tier2PlatChoice.Add(myTier2PlatList[index]);
            myTier2PlatList.RemoveAt(index);
        }
        #endregion

        #region tier2
        List<int> myTier2List = new List<int>(tier2.Count);

        for (int i = 0; i < tier2.Count; i++)
        {
            myTier2List.Add(i);
        }

        for (int i = 0; i < tier2Count; i++)
        {
            int index = Random.Range(0, myTier2List.Count);
            tier2Choice.Add(myTier2List[index]);
            myTier2List.RemoveAt(index);
        }
        #endregion
        #endregion

        #region tier3

        #region tier3Platform
        List<int> myTier3PlatList = new List<int>(tier3platform.Count);

        for (int i = 0; i < tier3platform.Count; i++)
        {
            myTier3PlatList.Add(i);
        }

        for (int i = 0; i < tier3PlatCount; i++)
        {
            int index = Random.Range(0, myTier3PlatList.Count);
            tier3PlatChoice.Add(myTier3PlatList[index]);
            myTier3PlatList.RemoveAt(index);
        }
        #endregion

        #region tier3
        List<int> myTier3List = new List<int>(tier3.Count);

        for (int i = 0; i < tier3.Count; i++)
        {
            myTier3List.Add(i);
        }

        for (int i = 0; i < tier3Count; i++)
        {
            int index = Random.Range(0, myTier3List.Count);
            tier3Choice.Add(myTier3List[index]);
            myTier3List.RemoveAt(index);
        }
        #endregion
        #endregion
        // The exclusive upper bound keeps bossChoice within boss's indices; boss needs at least
        // one entry for MakeBossZone.
        bossChoice = Random.Range(0, boss.Count);
        // Set last so that, on the server, Update never builds from partly filled lists.
        readyToSpawn = true;
    }

    /// <summary>
    /// Chooses the layout by which camera singleton exists; AccordionCamera is checked first, so
    /// PublicCamera is used only when there is no accordion camera.
    /// </summary>
    private void MakeLevel()
    {
        if (AccordionCamera.instance != null)
        {

            #region tier 0
            for (int i = 0; i < tier0FirstCount; i++)
            {

                // Each prefab needs a direct child named EndSpot; the next zone starts
                // incrementPerZone past that child's truncated x. Example: a zone whose EndSpot
                // sits at 347.6 moves xZone to 347 + 20 = 367.
                GameObject Zone = Instantiate(tier0First[tier0FirstChoice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;
            }
            for (int i = 0; i < tier0SecondCount; i++)
            {

                GameObject Zone = Instantiate(tier0Second[tier0SecondChoice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;
            }
            for (int i = 0; i < tier0ThirdCount; i++)
            {

                GameObject Zone = Instantiate(tier0Third[tier0ThirdChoice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;
            }
            #endregion

            #region tier 1
            for (int i = 0; i < tier1PlatCount; i++)
            {
                GameObject Zone = Instantiate(tier1platform[tier1PlatChoice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            for (int i = 0; i < tier1Count; i++)
            {
                GameObject Zone = Instantiate(tier1[tier1Choice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;
            }
            #endregion

            #region tier2
            for (int i = 0; i < tier2PlatCount; i++)
            {
                GameObject Zone = Instantiate(tier2platform[tier2PlatChoice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            for (int i = 0; i < tier2Count; i++)
            {
                GameObject Zone = Instantiate(tier2[tier2Choice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;
            }
            #endregion

            #region tier3
            for (int i = 0; i < tier3PlatCount; i++)
            {
                GameObject Zone = Instantiate(tier3platform[tier3PlatChoice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;
            }

            for (int i = 0; i < tier3Count; i++)
            {
                GameObject Zone = Instantiate(tier3[tier3Choice[i]], new Vector3(xZone, height, 0), transform.rotation);
                
                xZone = (int)Zone.transform.Find("EndSpot").position.x + incrementPerZone;

            }
            #endregion
        }



        else if (PublicCamera.instance != null)
        {
            // This layout ignores prefab width and steps a fixed incrementPerZone per zone. Each
            // zone's transform is appended to pub.cameraSpots in placement order, the platform
            // lists are skipped, and shops are inserted after tier 1 and after tier 2. Example:
            // xZone 40 with a step of 20 places zones at 40, 60, 80.
            PublicCamera pub = PublicCamera.instance;

            //make tier 0  
            for (int i = 0; i < tier0FirstCount; i++)
            {
                GameObject Zone = Instantiate(tier0First[tier0FirstChoice[i]], new Vector3(xZone,height, 0), transform.rotation);
                pub.cameraSpots.Add(Zone.transform);
                xZone += incrementPerZone;
            }
            for (int i = 0; i < tier0SecondCount; i++)
            {
                GameObject Zone = Instantiate(tier0Second[tier0SecondChoice[i]], new Vector3(xZone, height, 0), transform.rotation);
                pub.cameraSpots.Add(Zone.transform);
                xZone += incrementPerZone;
            }
            for (int i = 0; i < tier0ThirdCount; i++)
            {
                GameObject Zone = Instantiate(tier0Third[tier0ThirdChoice[i]], new Vector3(xZone, height, 0), transform.rotation);
                pub.cameraSpots.Add(Zone.transform);
                xZone += incrementPerZone;
            }
            
            for (int i = 0; i < tier1Count; i++)
            {
                GameObject Zone = Instantiate(tier1[tier1Choice[i]], new Vector3(xZone, height, 0), transform.rotation);
                pub.cameraSpots.Add(Zone.transform);
                xZone += incrementPerZone;
            }

            #region shop

            //fixed 
            GameObject shop1 = Instantiate(shopZone, new Vector3(xZone, height, 0), transform.rotation);
            pub.cameraSpots.Add(shop1.transform);
            xZone += incrementPerZone;

            #endregion
            
            for (int i = 0; i < tier2Count; i++)
            {
                GameObject Zone = Instantiate(tier2[tier2Choice[i]], new Vector3(xZone, height, 0), transform.rotation);
                pub.cameraSpots.Add(Zone.transform);
                xZone += incrementPerZone;
            }

            //fixed
            GameObject shop2 = Instantiate(shopZone, new Vector3(xZone, height, 0), transform.rotation);
            pub.cameraSpots.Add(shop2.transform);
            xZone += incrementPerZone;

            for (int i = 0; i < tier3Count; i++)
            {
                GameObject Zone = Instantiate(tier3[tier3Choice[i]], new Vector3(xZone, height, 0), transform.rotation);
                pub.cameraSpots.Add(Zone.transform);
                xZone += incrementPerZone;
            }
        }
        // The loading screen is turned off after either branch, and also when neither camera
        // exists.
        if (SceneLoader.instance != null)
        {
            SceneLoader.instance.LoadingScreenOff(); //for loading screen
        }
    }

    /// <summary>
    /// Runs on every peer; the spawned flag limits it to one build even though readyToSpawn stays
    /// true.
    /// </summary>
    void Update()
    {
        if (!spawned && readyToSpawn == true )
        {
            MakeLevel();
            spawned = true;
        }
    }
    
    /// <summary>
    /// Reuses the GameOver child of CheckMenus as the victory screen: flags victory on its
    /// GameOverUI, shows it, replaces its text and swaps the music for the Victory sound.
    /// </summary>
    public void BossKilled()
    {
        GameObject vicScreen = CheckMenus.instance.transform.Find("GameOver").gameObject;
        vicScreen.GetComponent<GameOverUI>().victory = true;
        vicScreen.SetActive(true);
        vicScreen.transform.Find("GameOverText").GetComponent<Text>().text = victoryLine;
        AudioManager.instance.StopAllMusic();
        AudioManager.instance.PlaySound("Victory");
    }
    

    /// <summary>
    /// These flags order the tier-3 sequence (first spawned, second spawned, second killed); each
    /// only ever goes from false to true.
    /// </summary>
    bool firstTier3Spawned;
    bool secondTier3Spawned;
    /// <summary>
    /// Space left after each mini zone's EndingPoint, and before the upgrade shop.
    /// </summary>
    public int gapsBetweenMiniZones = 20;
    /// <summary>
    /// Distance the hijacked camera moves right on each FixedUpdate.
    /// </summary>
    float activePanSpeed = .125f;
    bool secondTier3Killed;
    
    public float nextMiniZoneSpotX; // so minizones spawn at proper location
    public Transform lastReset;
    private void FixedUpdate()
    {

        // Once the second tier-3 enemy is gone this block is skipped, so the shop and boss zone
        // are made only once.
        if (!secondTier3Killed)
        {
            // A null enemy before the first spawn does nothing, because both spawn flags are still
            // false.
            if (enemyToCheck == null )  //enemy deletes self
            {
                
                if (secondTier3Spawned == true)
                {
                    secondTier3Killed = true;
                    // The upgrade shop starts one gap past the next mini zone spot, and xZone then
                    // moves past its EndSpot so the boss zone follows it. Clearing hijackCamera
                    // lets AccordionCamera follow the front player again.
                    xZone = (int) nextMiniZoneSpotX + gapsBetweenMiniZones; // to next spot...last minizone spot + gaps
                    GameObject shop1 = Instantiate(shopZone, new Vector3(xZone, height, 0), transform.rotation);
                    ShopZone shopScript = shop1.GetComponent<ShopZone>();
                    shopScript.upgrades = true;
                    xZone = (int)shop1.transform.Find("EndSpot").position.x + incrementPerZone;
                    accordionCam.hijackCamera = false;
                    // The boss zone appears one second later through the coroutine.
                    StartCoroutine(MakeBossZone());
                }
                else if (firstTier3Spawned == true && secondTier3Spawned == false)
                {
                    // The first enemy is gone, so the second takes its place as enemyToCheck.
                    SpawnTier3();
                    secondTier3Spawned = true;
                }
                
            }
        }

        if (accordionCam != null && accordionCam.hijackCamera == true)
        {

            // Translate works in the camera's local space; at 0.125 per physics step the pan speed
            // depends on the fixed timestep.
            accordionCam.transform.Translate(Vector3.right * activePanSpeed);

            if (!secondTier3Killed)
            {
                // A mini zone spawns once the camera's x plus 65 reaches the next spot, and each
                // spawn moves that spot forward. Example: camera at 440 with the spot at 500 gives
                // 505 >= 500, so one spawns.
                if (accordionCam.transform.position.x + 65 >= nextMiniZoneSpotX)
                {
                    SpawnMiniZone();
                }

                // Once lastReset is assigned, every step moves each player's lastLandPosition to
                // it; the first tier-3 enemy spawns only the first time.
                if (lastReset != null)
                {
                    foreach (PlayerStats playerStats in GameMaster.gm.allPlayerStats)
                    {
                        playerStats.GetComponent<PlatformerCharacter2D>().lastLandPosition = lastReset.position;
                    }
                    if (!firstTier3Spawned)
                    {
                        SpawnTier3();
                        firstTier3Spawned = true;
                    }
                }
            }

        }
    }
    
    /// <summary>
    /// Places the chosen boss prefab at xZone after a one-second wait, then advances xZone past its
    /// EndSpot.
    /// </summary>
    IEnumerator MakeBossZone()
    {
        yield return new WaitForSeconds(1);
        GameObject bossZone = Instantiate(boss[bossChoice], new Vector3(xZone, height, 0), transform.rotation);
        xZone = (int)bossZone.transform.Find("EndSpot").position.x + incrementPerZone;
    }
    
    /// <summary>
    /// Only the server spawns. The enemy appears 100 units right of and 100 units above the camera
    /// and is replicated with NetworkServer.Spawn; its prefab is removed from the pool, and it
    /// becomes enemyToCheck.
    /// </summary>
    void SpawnTier3()
    {
        if (!isServer) return;
        int enemyind = Random.Range(0, tier3Enemies.Count);
        
        GameObject enemy = Instantiate(tier3Enemies[enemyind], new Vector3(accordionCam.transform.position.x + 100, accordionCam.transform.position.y + 100, 0), transform.rotation);
        NetworkServer.Spawn(enemy);
        tier3Enemies.RemoveAt(enemyind);
        enemyToCheck = enemy.GetComponent<Enemy>();
    }

    /// <summary>
    /// Places a random mini zone at (nextMiniZoneSpotX, -1) and moves the spot past its EndingPoint
    /// by gapsBetweenMiniZones. Unlike xZone this x is not truncated. Example: EndingPoint at 548
    /// with a gap of 20 sets the spot to 568.
    /// </summary>
    void SpawnMiniZone()
    {
        GameObject miniZone = Instantiate(miniZones[Random.Range(0, miniZones.Length)], new Vector2(nextMiniZoneSpotX, -1), Quaternion.Euler(0, 0, 0));
        nextMiniZoneSpotX = miniZone.transform.Find("EndingPoint").position.x + gapsBetweenMiniZones;
    }
}
