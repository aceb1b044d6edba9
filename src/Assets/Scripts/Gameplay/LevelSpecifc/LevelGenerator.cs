/*
 * Builds a level as a horizontal chain of prefab zones and keeps that chain identical on every
 * networked peer. Awake flattens the inspector prefab arrays into one pool per tier. Start then
 * runs InstantiateLevel and then EndingZone, so the ending zone lands after all tiered zones. The
 * server makes every random draw and records it in synced state: the drawn indexes, the sand
 * rolls, the zone count and the ending choice. Clients replay the same tier order and read those
 * records, so each side removes the same prefabs from the same pools in the same sequence. Each
 * placed zone moves lastEndSpot to its ending point, which sets where the next zone goes.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using UnityEngine.SceneManagement;

public class LevelGenerator : NetworkBehaviour
{
    public static LevelGenerator instance;

    //info about spawning zones
    [System.Serializable] public class Tier0
    {
        public GameObject[] uJump;
        public GameObject[] nJump;
        public GameObject[] wallJump;
        public GameObject[] straightUpJump;
        public GameObject[] _Jump;
        public GameObject[] slashJump;
        public GameObject[] longJump;
    }
    /// <summary>
    /// Awake pours every array of this group into one flat tier0Options pool, so each prefab has an
    /// equal chance of being drawn whichever array holds it.
    /// </summary>
    [SerializeField] public Tier0 tier0;

    [System.Serializable] public class Tier1
    {
        public GameObject[] artillery;
        public GameObject[] rangerArtillery;
        public GameObject[] ranger;
        public GameObject[] spinningRocks;
    }
    [SerializeField] public Tier1 tier1;

    [System.Serializable] public class Tier2
    {
        public GameObject[] jiangShi;
        public GameObject[] sasquatch;
        public GameObject[] shotgunner;
        public GameObject[] tier2;
    }
    [SerializeField] public Tier2 tier2;

    [System.Serializable] public class Tier3
    {
        public GameObject[] billy;
    }
    [SerializeField] public Tier3 tier3;
    [System.Serializable] public class SandStorm
    {
        public GameObject[] tier0;
        public GameObject[] tier1;
    }
    /// <summary>
    /// The two sand-storm pools are drawn from only when a sand slot's percentage roll succeeds.
    /// </summary>
    [SerializeField] public SandStorm sandStorm;

    public GameObject heartVase;
    //Level 1 always uses the same ending zone
    public GameObject endingZoneLv1;
    /// <summary>
    /// Used for every level except 1; the server's pick reaches clients through endingZoneChoice.
    /// </summary>
    public GameObject[] endingZones;

    private GameMaster gm;
    private LevelMaster levelMaster;



    private Vector2 lastEndSpot;       //where the next zone will look
    public Transform firstZone;        //where the first zone will spawn

    private List<GameObject> tier0Options = new List<GameObject>();            //options left to spawn
    private List<GameObject> tier1Options = new List<GameObject>();            //options left to spawn
    private List<GameObject> tier2Options = new List<GameObject>();            //options left to spawn
    private List<GameObject> tier3Options = new List<GameObject>();            //options left to spawn
    private List<ZoneControl> zoneControl = new List<ZoneControl>();    //everything in new zone control, has info about the size of the zone

    /// <summary>
    /// Per-pool cursors into the matching choice list: the n-th zone spawned from a pool reads the
    /// n-th recorded index.
    /// </summary>
    private int tier0Count = 0, tier1Count = 0, tier2Count = 0, tier3Count = 0;
    private List<GameObject> sandStorm0Options = new List<GameObject>();            //options left to spawn
    private List<GameObject> sandStorm1Options = new List<GameObject>();            //options left to spawn

    /// <summary>
    /// sandStormCount indexes spawnSand across both sand pools, because the server appends one bool
    /// per considered sand slot whichever pool it belongs to.
    /// </summary>
    private int sandStorm0Count = 0,sandStorm1Count = 0, sandStormCount =0;

    //networks
    SyncListInt tier0Choice = new SyncListInt();
    /// <summary>
    /// Each list holds the server's drawn indexes in draw order, and each index refers to the pool
    /// as it stood at that draw, after earlier removals.
    /// </summary>
    SyncListInt tier1Choice = new SyncListInt();
    SyncListInt tier2Choice = new SyncListInt();
    SyncListInt tier3Choice = new SyncListInt();
    SyncListInt sandStorm0Choice = new SyncListInt();
    SyncListInt sandStorm1Choice = new SyncListInt();

    /// <summary>
    /// The server adds one for each zone it spawns, and clients keep spawning until zonesSpawned
    /// reaches it.
    /// </summary>
    [SyncVar]
    public int zonesToSpawn;
    private int zonesSpawned = 0;
    /// <summary>
    /// Drawn only on the server and only when the level is not 1.
    /// </summary>
    [SyncVar]
    private int endingZoneChoice;

    //height and width between zones
    public int widthBetweenZones = 20;
    public int zoneHeightDrop = 6;
    public int minAboveWater = 40;

    //zones to spawn and their quantity
    //tier 0 = uJump, jump, slashJump, longJump
    public int tier0Quantity;
    //tier 1 = straigthUpJump, ranger, artillery, rangerArtillery, spinningRocks
    public int tier1Quantity;
    /// <summary>
    /// Sand slots per round; each slot considered spawns a zone only when its roll succeeds.
    /// </summary>
    public int sand0Quantity;
    /// <summary>
    /// Compared against Random.Range(0, 100), which yields 0 to 99: 30 gives a 30% chance, 100 or
    /// more always succeeds, and 0 or less never does.
    /// </summary>
    public int sandStorm0LikelyHood;
    //tier 2 = sasquatch, jiangShi, shotGunner
    public int tier2Quantity;
    //shotgunner excluded in some cases
    public int sand1Quantity;
    public int sandStorm1LikelyHood;
    public int tier3Quantity;

    /// <summary>
    /// Same 0 to 99 roll as the sand likelihoods, made once on the server in Start.
    /// </summary>
    public int chanceForShaman;
    [HideInInspector]
    public bool spawnShaman;
    //tier 3 = Billy

    [Header("Other")]
    public int heartsToSpawn = 3;
    /// <summary>
    /// One entry per sand slot the server considered, true when it spawned a sand zone; clients
    /// walk it with sandStormCount in the same order.
    /// </summary>
    SyncListBool spawnSand = new SyncListBool();

    private void Awake()
    {
        // The newest generator wins: an older instance's GameObject is destroyed and the static
        // points at this one.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Debug.Log("Level Generator already in scene and now being deleted");
            Destroy(instance.gameObject);
            instance = this;
        }
        //add things into list to be spawned
        tier0Options.AddRange(tier0.uJump);
        tier0Options.AddRange(tier0.nJump);
        tier0Options.AddRange(tier0.wallJump);
        tier0Options.AddRange(tier0.straightUpJump);
        tier0Options.AddRange(tier0._Jump);
        tier0Options.AddRange(tier0.slashJump);
        tier0Options.AddRange(tier0.longJump);

        tier1Options.AddRange(tier1.artillery);
        tier1Options.AddRange(tier1.rangerArtillery);
        tier1Options.AddRange(tier1.ranger);
        tier1Options.AddRange(tier1.spinningRocks);

        tier2Options.AddRange(tier2.jiangShi);
        tier2Options.AddRange(tier2.sasquatch);
        tier2Options.AddRange(tier2.shotgunner);
        tier2Options.AddRange(tier2.tier2);

        tier3Options.AddRange(tier3.billy);

        sandStorm0Options.AddRange(sandStorm.tier0);
        sandStorm1Options.AddRange(sandStorm.tier1);

        // The starting anchor: the first zone goes widthBetweenZones to the right of it.
        lastEndSpot = firstZone.position;


    }
    private void Start()
    {

        //postitions/placings

        if (GameMaster.gm != null)
        {
            gm = GameMaster.gm;
        }
        else { Debug.LogError("game master not found"); }
        if (LevelMaster.instance != null)
        {
            levelMaster = LevelMaster.instance;
            levelMaster.FindQi();
            // The shaman roll costs one qi before InstantiateLevel reads qiLeft.
            if (isServer&&Random.Range(0,100)<chanceForShaman)
            {
                spawnShaman = true;
                levelMaster.qiLeft--;
            }

            // Tiered zones come first, so the ending zone is placed after whatever lastEndSpot the
            // last zone left.
            InstantiateLevel();
            this.EndingZone();
        }
        else { Debug.LogError("level master not found"); }

        foreach(PlayerStats player in gm.allPlayerStats)
        {     
            // Runs only after the level and the ending zone have been instantiated.
            player.GetComponent<PlayerSetup>().RespawnPlayer();
        }
        // Generation and respawn both run synchronously above, so the loading screen is hidden
        // once they are done.
        UpgradeSlotTracker.instance.transform.Find("LoadingScreen").gameObject.SetActive(false);


    }


    /// <summary>
    /// The server generates and records its choices; a client rebuilds the same sequence from those
    /// records.
    /// </summary>
    private void InstantiateLevel()
    {
        if (isServer)
        {
            // Each pass is one round through the tiers in a fixed order: 0, 1, sand 0, 2, sand 1,
            // 3. With qiLeft at 0 on entry, one zone is spawned and the method returns, provided
            // that zone's pool is non-empty.
            while (levelMaster.qiLeft >= 0)
            {
                // Snapshot used at the end of the round to detect a round that spawned nothing.
                int zonesBefore = zonesToSpawn;
                for (int i = 0; i < tier0Quantity; i++)
                {
                    // An empty pool skips the slot; the client checks the same pool count, so it
                    // skips the same slots.
                    if (tier0Options.Count > 0)
                    {
                        zonesToSpawn = zonesToSpawn + 1;
                        InstantiateZone(0);
                        if (levelMaster.qiLeft <= 0) { return; }
                    }
                }
                for (int i = 0; i < tier1Quantity; i++)
                {
                    if (tier1Options.Count > 0)
                    {
                        zonesToSpawn = zonesToSpawn + 1;
                        InstantiateZone(1);
                        if (levelMaster.qiLeft <= 0) { return; }
                    }
                }

                for (int i = 0; i < sand0Quantity; i++)
                {
                    // A won roll spawns a zone and records true. A lost roll records false without
                    // spawning but still runs the qi check.
                    if (sandStorm0Options.Count > 0)
                    {
                        //chance to spawn this sand variation rather than regular
                        if (Random.Range(0, 100) <sandStorm0LikelyHood)
                        {
                            zonesToSpawn = zonesToSpawn + 1;
                            spawnSand.Add(true);
                            InstantiateZone(10);
                        }
                        else
                        {
                            spawnSand.Add(false);
                        }
                        if (levelMaster.qiLeft <= 0) { return; }
                    }
                }
                for (int i = 0; i < tier2Quantity; i++)
                {
                    if (tier2Options.Count > 0)
                    {
                        zonesToSpawn = zonesToSpawn + 1;
                        InstantiateZone(2);
                        if (levelMaster.qiLeft <= 0) { return; }
                    }
                }
                for (int i = 0; i < sand1Quantity; i++)
                {
                    if (sandStorm1Options.Count > 0)
                    {
                        //chance to spawn this sand variation rather than regular
                        if (Random.Range(0, 100) < sandStorm1LikelyHood)
                        {
                            zonesToSpawn = zonesToSpawn + 1;
                            spawnSand.Add(true);
                            InstantiateZone(11);
                        }
                        else
                        {
                            spawnSand.Add(false);
                        }
                        if (levelMaster.qiLeft<=0) { return; }
                    }
                }
                for (int i = 0; i < tier3Quantity; i++)
                {
                    if (tier3Options.Count > 0)
                    {
                        zonesToSpawn = zonesToSpawn + 1;
                        InstantiateZone(3);
                        if (levelMaster.qiLeft <= 0) { return; }
                    }
                }
                //a round that spawned nothing: the zone options have run out
                if (zonesToSpawn == zonesBefore) { return; }

            }
        }
        else if (!isServer)
        {
            // Client replay uses the same tier order and quantities as the server and stops as
            // soon as it has spawned zonesToSpawn zones, so the last partial round ends at the
            // same slot.
            while(zonesToSpawn>zonesSpawned)
            {
                for (int i = 0; i < tier0Quantity; i++)
                {
                    if (tier0Options.Count > 0)
                    {
                        InstantiateZone(0);
                        zonesSpawned++;
                        if (zonesToSpawn <= zonesSpawned) { return; }
                    }
                }
                for (int i = 0; i < tier1Quantity; i++)
                {
                    if (tier1Options.Count > 0)
                    {
                        InstantiateZone(1);
                        zonesSpawned++;
                        if (zonesToSpawn <= zonesSpawned) { return; }
                    }
                }
                for (int i = 0; i < sand0Quantity; i++)
                {
                    if (sandStorm0Options.Count > 0)
                    {
                        
                        // Reads the server's roll for this slot; sandStormCount advances on either
                        // outcome to stay aligned with spawnSand.
                        if (spawnSand[sandStormCount])
                        {
                            InstantiateZone(10);
                            zonesSpawned++;
                        }
                            sandStormCount++;
                        if (zonesToSpawn <= zonesSpawned) { return; }
                    }
                }
                for (int i = 0; i < tier2Quantity; i++)
                {
                    if (tier2Options.Count > 0)
                    {
                        InstantiateZone(2);
                        zonesSpawned++;
                        if (zonesToSpawn <= zonesSpawned) { return; }
                    }
                }
                for (int i = 0; i < sand1Quantity; i++)
                {
                    if (sandStorm1Options.Count > 0)
                    {
                        if (spawnSand[sandStormCount])
                        {
                            InstantiateZone(11);
                            zonesSpawned++;
                        }
                            sandStormCount++;
                        if (zonesToSpawn <= zonesSpawned) { return; }
                    }
                }
                for (int i = 0; i < tier3Quantity; i++)
                {
                    if (tier3Options.Count > 0)
                    {
                        InstantiateZone(3);
                        zonesSpawned++;
                        if (zonesToSpawn <= zonesSpawned) { return; }
                    }
                }

            }
            // Reached only when the loop condition fails without an inner return, for example when
            // zonesToSpawn is 0.
            Debug.Log("SpawningFinished");
        }

    }
    /// <summary>
    /// Places the ending zone widthBetweenZones past lastEndSpot, at the first zone's height
    /// truncated to an int, then moves lastEndSpot to the zone's child named EndingPoint.
    /// </summary>
    private void EndingZone()
    {
        GameObject endingZone;
        //always make first level the same
        if (gm.level == 1)
        {
            // Level 1 needs no draw, so each peer places endingZoneLv1 without reading
            // endingZoneChoice.
            endingZone = Instantiate(endingZoneLv1, new Vector3(lastEndSpot.x + widthBetweenZones, (int)firstZone.position.y, 0), transform.rotation);
            lastEndSpot = endingZone.transform.Find("EndingPoint").position;
        }
        //other level are random
        else
        {
            if (isServer)
            {
                // The upper bound is exclusive, so any valid index of endingZones can come up;
                // clients skip this draw and use the synced value.
                endingZoneChoice = Random.Range(0, endingZones.Length);
            }
            endingZone = Instantiate(endingZones[endingZoneChoice], new Vector3(lastEndSpot.x + widthBetweenZones, (int)firstZone.position.y, 0), transform.rotation);
            lastEndSpot = endingZone.transform.Find("EndingPoint").position;
        }
    }

    /// <summary>
    /// Spawns one zone from the pool chosen by the code: 0 to 3 for the tiers, 10 and 11 for the
    /// sand pools; any other code does nothing. Each branch runs the same steps. The server draws
    /// and records an index, then both sides read the cursor's recorded index, instantiate the
    /// prefab, move lastEndSpot, remove the prefab from its pool and advance the cursor.
    /// </summary>
    private void InstantiateZone(int i)
    {
        //tier 0
        if (i == 0)
        {
            if (isServer)
            {
                // The upper bound is exclusive, so with 3 options the draw is 0, 1 or 2.
                tier0Choice.Add(Random.Range(0, tier0Options.Count));
            }
            // The cast truncates toward zero: a y of 3.7 gives 3 and -2.5 gives -2. All zones
            // share this height.
            int zoneHeight = (int)firstZone.position.y;
            // Example: lastEndSpot.x of 35.5 with widthBetweenZones of 20 places the zone at x
            // 55.5.
            GameObject newZone = Instantiate(tier0Options[tier0Choice[tier0Count]], new Vector3(lastEndSpot.x + widthBetweenZones, zoneHeight, 0), transform.rotation);
            // The prefab needs a child named ZoneEnabler carrying a ZoneControl; this check only
            // logs when the component is absent.
            if (newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>() == null)
            {
                Debug.LogError("Zone Control Script missing");
            }
            ZoneControl zoneSize = newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>();
            if (isServer)
            {
                // Only the server calls DecideQuantity on the new zone.
                zoneSize.DecideQuantity();
            }
            // The next zone is anchored on this zone's ending point.
            lastEndSpot = zoneSize.endingPoint.position;
            // Removal stops the prefab from repeating in this level. Pool [A,B,C] with choice 1
            // spawns B and leaves [A,C] for the next draw, so clients must remove at the same
            // index to stay aligned.
            tier0Options.RemoveAt(tier0Choice[tier0Count]);
            zoneControl.Add(zoneSize);
            // Moves on to the next recorded choice for this pool.
            tier0Count++;
        }
        //tier 1
        if (i == 1)
        {
            // Same steps as tier 0, using the tier 1 pool, choice list and cursor.
            if (isServer)
            {
                tier1Choice.Add(Random.Range(0, tier1Options.Count));
            }
            int zoneHeight = (int)firstZone.position.y;
            GameObject newZone = Instantiate(tier1Options[tier1Choice[tier1Count]], new Vector3(lastEndSpot.x + widthBetweenZones, zoneHeight, 0), transform.rotation);
            if (newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>() == null)
            {
                Debug.LogError("Zone Control Script missing");
            }
            ZoneControl zoneSize = newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>();
            if (isServer)
            {
                zoneSize.DecideQuantity();
            }
            lastEndSpot = zoneSize.endingPoint.position;
            tier1Options.RemoveAt(tier1Choice[tier1Count]);
            zoneControl.Add(zoneSize);
            tier1Count++;
        }
        if (i == 2)
        {
            // Same steps, using the tier 2 pool, choice list and cursor.
            if (isServer)
            {
                tier2Choice.Add(Random.Range(0, tier2Options.Count));
            }
            int zoneHeight = (int)firstZone.position.y;
            GameObject newZone = Instantiate(tier2Options[tier2Choice[tier2Count]], new Vector3(lastEndSpot.x + widthBetweenZones, zoneHeight, 0), transform.rotation);
            if (newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>() == null)
            {
                Debug.LogError("Zone Control Script missing");
            }
            ZoneControl zoneSize = newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>();
            if (isServer)
            {
                zoneSize.DecideQuantity();
            }
            lastEndSpot = zoneSize.endingPoint.position;
            tier2Options.RemoveAt(tier2Choice[tier2Count]);
            zoneControl.Add(zoneSize);
            tier2Count++;
        }
        if (i == 3)
        {
            // Same steps, using the tier 3 pool, choice list and cursor.
            if (isServer)
            {
                tier3Choice.Add(Random.Range(0, tier3Options.Count));
            }
            int zoneHeight = (int)firstZone.position.y;
            GameObject newZone = Instantiate(tier3Options[tier3Choice[tier3Count]], new Vector3(lastEndSpot.x + widthBetweenZones, zoneHeight, 0), transform.rotation);
            if (newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>() == null)
            {
                Debug.LogError("Zone Control Script missing");
            }
            ZoneControl zoneSize = newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>();
            if (isServer)
            {
                zoneSize.DecideQuantity();
            }
            lastEndSpot = zoneSize.endingPoint.position;
            tier3Options.RemoveAt(tier3Choice[tier3Count]);
            zoneControl.Add(zoneSize);
            tier3Count++;
        }

        if (i == 10)
        {
            // The sand 0 pool is only reached through a won sand roll, which the client replays
            // from spawnSand.
            if (isServer)
            {
                sandStorm0Choice.Add(Random.Range(0, sandStorm0Options.Count));
            }
            int zoneHeight = (int)firstZone.position.y;
            GameObject newZone = Instantiate(sandStorm0Options[sandStorm0Choice[sandStorm0Count]], new Vector3(lastEndSpot.x + widthBetweenZones, zoneHeight, 0), transform.rotation);
            if (newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>() == null)
            {
                Debug.LogError("Zone Control Script missing");
            }
            ZoneControl zoneSize = newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>();
            if (isServer)
            {
                zoneSize.DecideQuantity();
            }
            lastEndSpot = zoneSize.endingPoint.position;
            sandStorm0Options.RemoveAt(sandStorm0Choice[sandStorm0Count]);
            zoneControl.Add(zoneSize);
            sandStorm0Count++;
        }
        if (i == 11)
        {
            // Same as the sand 0 branch, using the second sand pool and its own choice list and
            // cursor.
            if (isServer)
            {
                sandStorm1Choice.Add(Random.Range(0, sandStorm1Options.Count));
            }
            int zoneHeight = (int)firstZone.position.y;
            GameObject newZone = Instantiate(sandStorm1Options[sandStorm1Choice[sandStorm1Count]], new Vector3(lastEndSpot.x + widthBetweenZones, zoneHeight, 0), transform.rotation);
            if (newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>() == null)
            {
                Debug.LogError("Zone Control Script missing");
            }
            ZoneControl zoneSize = newZone.transform.Find("ZoneEnabler").GetComponent<ZoneControl>();
            if (isServer)
            {
                zoneSize.DecideQuantity();
            }
            lastEndSpot = zoneSize.endingPoint.position;
            sandStorm1Options.RemoveAt(sandStorm1Choice[sandStorm1Count]);
            zoneControl.Add(zoneSize);
            sandStorm1Count++;
        }
    }
}
