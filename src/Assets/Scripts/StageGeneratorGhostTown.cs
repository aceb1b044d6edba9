/*
 * Builds a side-scrolling level at scene start by writing sand, water, one-way platform, railing,
 * wall, roof and cactus tiles into several Tilemaps and by instantiating the player, props and
 * enemy spawners. Start reads the level from GameMaster and calls GenerateProceduralMap. That
 * method lays an intro strip, then repeatedly picks zone builders by tier using the counts in
 * levelLayout[level - 1], and ends with MakeFinishBuilding. The zone builders share one cursor,
 * zoneEndingSpot: each reads it as its bottom-left corner, draws its columns and moves it to where
 * the next zone starts, so zones appear left to right in call order. Each spawner placed subtracts
 * from totalQi, an enemy budget that builders read to size their spawns and that the main loop
 * checks before adding more zones. Sand, water, wall and roof coordinates are divided by the
 * matching tile size before SetTile, while platforms, railings and cacti use the raw coordinates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class StageGeneratorGhostTown : MonoBehaviour
{
    AudioManager audioManager;

    /// <summary>
    /// Root object of GameMaster.gm, set in Start and used there to read the level and the
    /// PlayerStats component.
    /// </summary>
    GameObject gm;

    public int width;
    public int height;
    public string seed;

    [Header("Settings")]
    public int townWallSize = 10;
    /// <summary>
    /// Divisor that turns zone coordinates into sand cell indices; every sand loop divides both
    /// bounds by it, so with 2 a zone spanning x 200 to 212 writes cells 100 to 105. The zone
    /// widths used here are even, so the truncating division neither drops nor repeats a column
    /// where two zones meet.
    /// </summary>
    public int sandTileSize = 2;
    /// <summary>
    /// Divisor for water cell indices, applied the same way as sandTileSize; water and sand loops
    /// use the same zone bounds, so equal sizes give both layers the same cell columns.
    /// </summary>
    public int waterTileSize = 2;
    /// <summary>
    /// Divisor for wall and roof cell indices in SmallIndoor; a wall at raw x+4 becomes cell
    /// (x+4)/2 with the default of 2.
    /// </summary>
    public int buildingTileSize = 2;

    public int allyCount = 1;
    /// <summary>
    /// Enemy budget. Each spawner instantiated subtracts 1, builders read the remainder to decide
    /// how many spawners to place, and GenerateProceduralMap stops adding zones once it reaches 0
    /// or below. Every decrement sits inside a spawnEnemies branch, so with enemies off it never
    /// falls.
    /// </summary>
    public int totalQi = 20;
    /// <summary>
    /// Depth of the water surface below a zone's ground y; water rows stop just below (ground -
    /// proceduralDropToWater), and platform posts over water start one unit below that line.
    /// </summary>
    public int proceduralDropToWater = 2;
    /// <summary>
    /// Thickness of the sand strip at the bottom of water zones; water rows start at its top,
    /// (ground - sandHeight + proceduralSandFillerHeight) / tile size.
    /// </summary>
    public int proceduralSandFillerHeight = 6;

    public int zoneCount = 4;
    public int onePartZoneCount = 1;
    public int twoPartZoneCount = 1;
    public int beefyZoneCount = 2;

    public float timeBetweenLoadPhase = 0.01f;

    public int playerSpawnY = 4;
    /// <summary>
    /// Raw x where the first zone begins. The intro sand runs from x 30 up to it, and the player,
    /// intro cacti and start building take their x from it (for 130: player 36, building 51, cacti
    /// 62 and 95).
    /// </summary>
    public int firstBuildingStart = 130;
    /// <summary>
    /// Starting ground y and the depth of sand under each zone: fills run from (ground -
    /// sandHeight) up to ground, so on the starting ground of 50 the sand reaches down to y 0.
    /// </summary>
    public int sandHeight = 50;
    public int dropOffAfterZone = 25;
    public int distToNextZone = 50;
    public int distToBackTrack = 5;

    /// <summary>
    /// 1-based level, overwritten in Start from GameMaster; GenerateProceduralMap indexes
    /// levelLayout with level - 1, so it must be at least 1.
    /// </summary>
    int level = 1;

    /// <summary>
    /// Vertical spacing for stacked platforms and SmallIndoor storeys, and the pit depth in
    /// BrawlerPit.
    /// </summary>
    public int floorheight = 10;

    /// <summary>
    /// Width of the raised strip in front of the boss door or finish building; half of it, by
    /// integer division, places that prefab.
    /// </summary>
    public int bossDoorZoneWidth = 50;
    public int entranceExitSize = 10;

    [Header("Mini Zone Settings")]
    public int miniZoneWidth = 20;
    public int miniWaterDrop = 4;

    [Header("Enemy Likelyhood")]
    public int riflerVsArtillery = 2;

    /// <summary>
    /// Number of values put in combatType1ZoneSelection; Type1CombatZone has branches for 0 to 14,
    /// so any drawn value outside that builds nothing for that call.
    /// </summary>
    int numCombatType1Zones = 15;
    /// <summary>
    /// Number of entries in combatType2ZoneSelection; Type2CombatZone dispatches on the drawn
    /// position and has branches for positions 0, 1 and 2.
    /// </summary>
    int numCombatType2Zones = 2;
    /// <summary>
    /// One entry, so the draw in Type3CombatZone can only produce 0.
    /// </summary>
    int numCombatType3Zones = 1;
    int numPlatformingZones = 1;

    /// <summary>
    /// Selection lists filled with 0..n-1 by GenerateProceduralMap and drawn from without removal,
    /// so a zone type can repeat any number of times.
    /// </summary>
    List<int> combatType1ZoneSelection = new List<int>();
    List<int> combatType2ZoneSelection = new List<int>();
    List<int> combatType3ZoneSelection = new List<int>();
    List<int> platformingZoneSelection = new List<int>();
    /// <summary>
    /// Ally types still available; SpawnAlly removes the entry it uses, so each type is placed at
    /// most once and the list empties after two calls.
    /// </summary>
    List<int> allyTypeSelection = new List<int>();

    //Mini zone selection
    List<int> miniZoneSelection = new List<int>();
    //Big zone selection
    List<int> miniBeefyZoneSelection = new List<int>();
    //Holders
    List<int> holderZoneSelection = new List<int>();

    
    /// <summary>
    /// Player prefab, instantiated once by GenerateProceduralMap above the intro ground.
    /// </summary>
    public GameObject player1Prefab;
    /// <summary>
    /// Target tilemaps for every tile this class writes; the serialized fields must be assigned in
    /// the inspector or SetTile calls on them throw.
    /// </summary>
    [SerializeField]public Parents parents;
    [SerializeField] public Tiles tiles;
    /// <summary>
    /// Five cactus tile variants; SpawnCactus and SpawnEndCactus pick one uniformly.
    /// </summary>
    [SerializeField] public Cactus cactus;
    [SerializeField] public LiveEnemy liveEnemy;
    /// <summary>
    /// Spawner prefabs; rifler, big shotgunner, sasquatch and billy instances get their
    /// EnemySpawner fields set right after instantiation.
    /// </summary>
    [SerializeField] public EnemyTile enemyTile;
    [SerializeField] public Buildings buildings;
    [SerializeField] public Allies allies;
    [SerializeField] public Chest chest;
    /// <summary>
    /// hangingBlock6x6 is the prefab PlatHangBlockWater and DropDownWaterPlat instantiate.
    /// </summary>
    [SerializeField] public PhysicsBlocks physicsBlocks;
    /// <summary>
    /// Gates every spawner placement, sets the main loop to 40 passes instead of 1, and decides
    /// whether RisingElevator draws its platform.
    /// </summary>
    public bool spawnEnemies;

    [SerializeField] public BigHouse bigHouse;
    [SerializeField] public House house;
    [SerializeField] public CliffBattle cliffBattle;
    [SerializeField] public GapBattle gapBattle;
    [SerializeField] public WaterGapStairs waterGapStairs;

    /// <summary>
    /// Per-level zone counts, indexed by level - 1; it needs at least level entries or the main
    /// loop throws on its first pass.
    /// </summary>
    [SerializeField] public LevelLayout[] levelLayout;

    PlayerStats player1Stats;

    /// <summary>
    /// Shared cursor in raw units: the bottom-left corner for the next zone, read and then moved by
    /// each builder that adds terrain, and read by the finish and boss-room builders and
    /// SpawnEndCactus and SpawnChest.
    /// </summary>
    Vector2Int zoneEndingSpot;

    /// <summary>
    /// Pulls the level and PlayerStats from GameMaster.gm, so that object must exist before this
    /// runs, then builds the entire map in one call before touching the UI.
    /// </summary>
    void Start()
    {
        int test = totalQi;
        gm = GameMaster.gm.gameObject;
        // Read before generation, because GenerateProceduralMap uses it to choose the levelLayout
        // entry.
        level = gm.GetComponent<GameMaster>().level;
        player1Stats = gm.GetComponent<PlayerStats>();
        audioManager = AudioManager.instance;

        Debug.Log("level " + level);
        // Builds every tile and spawner of the level synchronously, within this Start call.
        GenerateProceduralMap();


        // Shows the current level number as the text "Level N".
        UpgradeSlotTracker.instance.UpdateLevel("Level " + level);

        // GameObject.Find returns null when no active object named UIOverlay exists, so the scene
        // needs one with ProgressBar and Level children for the next lines to work.
        GameObject uiOverlay = GameObject.Find("UIOverlay");
        uiOverlay.transform.Find("ProgressBar").gameObject.SetActive(true);
        uiOverlay.transform.Find("Level").gameObject.SetActive(true);

        int oldQi = totalQi;
    }
    

    /// <summary>
    /// Runs once from Start: seeds zoneEndingSpot, lays the intro ground and start props, fills the
    /// selection lists, then adds zones tier by tier until the pass count or the budget runs out,
    /// and closes the level with MakeFinishBuilding. Order matters because each builder starts
    /// where the previous one left zoneEndingSpot.
    /// </summary>
    void GenerateProceduralMap()
    {
        // The first zone's bottom-left corner sits at x = firstBuildingStart on ground y =
        // sandHeight, so sand beneath it reaches down to y 0.
        zoneEndingSpot = new Vector2Int(firstBuildingStart, sandHeight);

        // Intro ground: with the defaults, cells 30/2 = 15 up to 130/2 - 1 = 64 and rows 0 to 25,
        // ending exactly where the first zone's sand begins at cell 65.
        for (int x = 30 / sandTileSize; x < firstBuildingStart / sandTileSize; x++)
        {
            for (int y = 0; y <= sandHeight / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }


        //spawn player
        GameObject player1 = Instantiate(player1Prefab, new Vector3(30 + firstBuildingStart / 6 - 15, sandHeight + 4, 0), transform.rotation);


        //Zone 1
        SpawnCactus(30 + firstBuildingStart / 2, sandHeight + 2);
        // Two intro cacti on the cactus tilemap at raw x 30 + firstBuildingStart/2 and 30 +
        // firstBuildingStart/4 (95 and 62 by default), two units above the ground line.
        SpawnCactus(30 + firstBuildingStart / 4, sandHeight + 2);

        // Start building at x 30 + firstBuildingStart/6 (51 by default), half a unit higher than
        // the cacti.
        GameObject crateBuilding = Instantiate(buildings.bloodDriveBuilding, new Vector3(30 + firstBuildingStart / 6, sandHeight + 2 + 0.5f, 0), transform.rotation);




        // The lists are appended without being cleared first, so they hold 0..n-1 only on this
        // single call from Start.
        for (int i = 0; i < numCombatType1Zones; i++)
        {
            combatType1ZoneSelection.Add(i);
        }

        for(int i = 0; i < numCombatType2Zones; i++)
        {
            combatType2ZoneSelection.Add(i);
        }

        for (int i = 0; i < numCombatType3Zones; i++)
        {
            combatType3ZoneSelection.Add(i);
        }

        for (int i = 0; i < numPlatformingZones; i++)
        {
            platformingZoneSelection.Add(i);
        }

        // Values 0 and 1, matched in SpawnAlly to the ghost and the bee hive.
        for(int i = 0; i < 2; i++)
        {
            allyTypeSelection.Add(i);
        }

        //mini zones
        for(int i = 0; i < 5; i++)
        {
            miniZoneSelection.Add(i);
        }

        for(int i = 0; i < 3; i++)
        {
            holderZoneSelection.Add(i);
        }

        for(int i = 0; i < 1; i++)
        {
            miniBeefyZoneSelection.Add(i);
        }


        

        // Pass count for the main loop; one pass unless enemies are on.
        int numZones = 1;

        // With spawnEnemies off, totalQi never falls, so a single pass is what ends generation;
        // with it on, up to 40 passes run until the budget is spent. A pass whose zones place no
        // spawner leaves totalQi unchanged, and the cap of 40 is then the only stop.
        if (spawnEnemies)
        {
            numZones = 40;
        }
            

        
        // Each pass builds tier1Count type-1 zones, then the tier2, tier3 and platforming counts,
        // in that order; level must be between 1 and levelLayout.Length or the index throws.
        for (int j = 0; j < numZones; j++)
        {
            // The budget is checked before each zone, so a zone starts with at least 1 qi; once
            // running, a builder may spend more than one because it sizes its own spawns from the
            // remainder.
            for (int tier1Loops = 0; tier1Loops < levelLayout[level - 1].tier1Count; tier1Loops++)
            {
                if (totalQi <= 0)
                {
                    break;
                }
                Type1CombatZone();
            }

            for (int tier2Loops = 0; tier2Loops < levelLayout[level - 1].tier2Count; tier2Loops++)
            {
                if (totalQi <= 0)
                {
                    break;
                }
                Type2CombatZone();
            }

            for (int tier3Loops = 0; tier3Loops < levelLayout[level - 1].tier3Count; tier3Loops++)
            {
                if (totalQi <= 0)
                {
                    break;
                }
                Type3CombatZone();
            }

            // No budget check here; PlatformingZone places nothing and leaves zoneEndingSpot and
            // totalQi as they were.
            for (int platformingLoops = 0; platformingLoops < levelLayout[level - 1].platformingCount; platformingLoops++)
            {
                PlatformingZone();
            }


            // Ends generation as soon as the budget is spent, even if this pass still had zones to
            // add.
            if (totalQi <= 0)
            {
                break;
            }

        }

        // Closes the level after the last zone, starting from the final zoneEndingSpot.
        MakeFinishBuilding();
        
    }

    //15 Options
    void Type1CombatZone()
    {
        // Draws one of the 15 values uniformly and builds that layout with enemyType 0. Values 2,
        // 7, 8, 12 and 14 call builders that take no enemy type and choose their own spawns.
        int index = Random.Range(0, combatType1ZoneSelection.Count);
        int selection = combatType1ZoneSelection[index];

        // The checks are separate ifs, but selection holds a single value, so one builder runs per
        // call.
        if (selection == 0)
        {
            PlatHangBlockWater(0);
        }
        if (selection == 1)
        {
            FlatPlat(0);
        }
        if (selection == 2)
        {
            WaterGapPlat();
        }
        if (selection == 3)
        {
            WaterPlat(0);
        }
        if (selection == 4)
        {
            WaterDoublePlat(0);
        }
        if (selection == 5)
        {
            WaterDoublePlatSandRight(0);
        }
        if (selection == 6)
        {
            BridgePlat(0);
        }
        if (selection == 7)
        {
            RisingPlats();
        }
        if (selection == 8)
        {
            RisingElevator();
        }
        if (selection == 9)
        {
            SandDoublePlat(0);
        }
        if (selection == 10)
        {
            SandDoubleLongPlat(0);
        }
        if (selection == 11)
        {
            WaterDoublePlatJump(0);
        }
        if (selection == 12)
        {
            RisingSteps();
        }
        if (selection == 13)
        {
            PlatClimbSandPillar(0);
        }
        if (selection == 14)
        {
            DropDownWaterPlat();
        }



    }

    /// <summary>
    /// Dispatches on the position drawn: 0 builds a shotgun-style zone, 1 builds FinalDest with its
    /// sasquatch spawner enabled, 2 builds UDip. With the list at two entries the draw yields 0 or
    /// 1.
    /// </summary>
    void Type2CombatZone()
    {
        int index = Random.Range(0, combatType2ZoneSelection.Count);
        int selection = combatType2ZoneSelection[index];

        if(index == 0)
        {
            ShotgunCombatZone();
        }
        if(index == 1)
        {
            FinalDest(1);
        }
        if(index == 2)
        {
            UDip();
        }
    }
    
    /// <summary>
    /// Random.Range over a one-entry count returns 0, so each call builds the Billy zone.
    /// </summary>
    void Type3CombatZone()
    {
        int selectionValue = Random.Range(0, combatType3ZoneSelection.Count);

        if(selectionValue == 0)
        {
            BillyCombatZone();
        }
        
    }

    /// <summary>
    /// Uniform over 11 layouts, 0 to 10. Ten reuse type-1 builders with enemyType 1, which replaces
    /// their rifler/artillery spawns with one big shotgunner, and 10 builds FlatShotgunner.
    /// </summary>
    void ShotgunCombatZone()
    {
        int selectionValue = Random.Range(0, 11);

        if (selectionValue == 0)
        {
            PlatHangBlockWater(1);
        }
        if (selectionValue == 1)
        {
            FlatPlat(1);
        }
        if (selectionValue == 2)
        {
            WaterPlat(1);
        }
        if (selectionValue == 3)
        {
            WaterDoublePlat(1);
        }
        if (selectionValue == 4)
        {
            WaterDoublePlatSandRight(1);
        }
        if (selectionValue == 5)
        {
            BridgePlat(1);
        }
        if (selectionValue == 6)
        {
            SandDoublePlat(1);
        }
        if (selectionValue == 7)
        {
            SandDoubleLongPlat(1);
        }
        if (selectionValue == 8)
        {
            WaterDoublePlatJump(1);
        }
        if (selectionValue == 9)
        {
            PlatClimbSandPillar(1);
        }
        if (selectionValue == 10)
        {
            FlatShotgunner();
        }
    }

    /// <summary>
    /// Random.Range(0, 1) returns 0, so the only outcome is TwoCloudsOneStone.
    /// </summary>
    void BillyCombatZone()
    {
        
        int selectionValue = Random.Range(0, 1);

        if(selectionValue == 0)
        {
            TwoCloudsOneStone();
        }

    }

    /// <summary>
    /// Draws an entry from platformingZoneSelection but writes no tiles and changes neither
    /// zoneEndingSpot nor totalQi.
    /// </summary>
    void PlatformingZone()
    {
        int index = Random.Range(0, platformingZoneSelection.Count);
        int selection = platformingZoneSelection[index];

    }



    /// <summary>
    /// Builds a 40-wide pit: a 2-unit ledge at ground height on each side, a floor floorheight
    /// below ground between them, and a brawler spawner centred in the pit when enemies are on. At
    /// (200, 50) with defaults: left ledge cell 100 up to row 25, pit cells 101 to 118 up to row
    /// 20, right ledge cell 119, spawner at (220, 42), and the cursor moves to (240, 50).
    /// </summary>
    void BrawlerPit()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);
        int floorDrop = floorheight;

        // Width of each ledge.
        int offset = 2;

        int zoneWidth = 36;
        // The cursor advances by the pit plus both ledges, 36 + 2 * 2 = 40, and keeps the ground
        // height.
        zoneEndingSpot = bottomLeftCorner + new Vector2Int(zoneWidth + offset * 2, 0);
        // Inner edges of the two ledges; the pit floor spans between them.
        Vector2Int bottomLeftCornerEnd = new Vector2Int(bottomLeftCorner.x + offset, bottomLeftCorner.y);
        Vector2Int bottomRightCornerEnd = new Vector2Int(zoneEndingSpot.x - offset, bottomLeftCorner.y);

        // Fill in map with sand
        for (int x = bottomLeftCorner.x / sandTileSize; x < bottomLeftCornerEnd.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= bottomLeftCorner.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int x = bottomLeftCornerEnd.x / sandTileSize; x < bottomRightCornerEnd.x / sandTileSize; x++)
        {
            // The pit floor stops floorheight below ground, which makes the drop.
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - floorDrop) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        
        

        if (spawnEnemies)
        {
            // Centre of the pit floor, two units above it.
            GameObject brawlerSpawner = Instantiate(enemyTile.brawlerSpawner, new Vector3((bottomRightCornerEnd.x - bottomLeftCornerEnd.x) / 2 + bottomLeftCornerEnd.x, bottomLeftCorner.y - floorDrop + 2, 0), transform.rotation);
            EnemySpawner enemySpawner = brawlerSpawner.GetComponent<EnemySpawner>();

            totalQi -= 1;
        }

        for (int x = bottomRightCornerEnd.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= bottomLeftCorner.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }
        // Cactus on the pit floor; Random.Range excludes its upper bound, so x runs from 2 past
        // the left ledge to 4 short of the right one.
        SpawnCactus(Random.Range(bottomLeftCornerEnd.x + 2, bottomRightCornerEnd.x - 3), bottomLeftCorner.y - floorDrop + 2);
    }

    /// <summary>
    /// Raises the ground by 20 over a 30-wide block: sand fills from the old bottom up to ground +
    /// 20, and zoneEndingSpot moves up to that raised height, so every later zone builds on it.
    /// </summary>
    void BrawlerRise()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 30;
        int height = 20;
        int randomOffset = 20;

        //Open area
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y + randomOffset);

        int platformLength = Random.Range(10, 31);

        // Fill in map with sand
        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            // The fill top equals the new cursor height because height and randomOffset are both
            // 20, so the next zone's ground meets this block without a step.
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y + height) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        if (spawnEnemies)
        {
            // Brawler spawner two units in from the block's right end, two above its top.
            GameObject brawlerSpawner = Instantiate(enemyTile.brawlerSpawner, new Vector3(zoneEndingSpot.x - 2, bottomLeftCorner.y + height + 2, 0), transform.rotation);
            EnemySpawner enemySpawner = brawlerSpawner.GetComponent<EnemySpawner>();
            totalQi -= 1;
        }
    }

    /// <summary>
    /// Builds a 12-wide solid sand zone with a one-way platform 10 to 30 units above ground on two
    /// posts. enemyType 0 places riflers or artillery on the platform, on the ground or on both;
    /// enemyType 1 places one big shotgunner on the platform.
    /// </summary>
    void FlatPlat(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 12;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        // Random.Range(10, 31) gives 10 to 30 inclusive.
        int platHeight = Random.Range(10, 31);

        // Fill in map with sand
        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= bottomLeftCorner.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // The platform covers raw x+2 to x+9 with a railing row above; one-way and railing
        // tilemaps are indexed without the tile-size divisor.
        for (int x = bottomLeftCorner.x + 2; x < zoneEndingSpot.x - 2; x++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(x, bottomLeftCorner.y + platHeight, 0), tiles.oneWayPlat);
            parents.railingParent.SetTile(new Vector3Int(x, bottomLeftCorner.y + platHeight + 1, 0), tiles.railing);
        }

        // Posts at x+3 and x+8 run from ground + 2 up to one row below the platform.
        for (int y = bottomLeftCorner.y + 2; y < bottomLeftCorner.y + platHeight; y++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(bottomLeftCorner.x + 3, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatParent.SetTile(new Vector3Int(zoneEndingSpot.x - 4, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            
            // Placement: 0 platform, 1 ground, 2 both. Both costs two qi, so the 0..2 draw is only
            // made when totalQi > 1.
            int index = Random.Range(0, 2);

            if(enemyType == 0)
            {
                if(totalQi > 1)
                {
                    index = Random.Range(0, 3);
                }
                

                if(index == 0)
                {
                    // One roll per spawner: a 1 out of 0..riflerVsArtillery gives artillery,
                    // anything else a rifler.
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Spawn x is the zone centre, 12/2 + x = x + 6, one row above the
                        // platform.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        // Riflers in this zone are placed with mobile set to false.
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }

                if(index == 1)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Ground spawn, two above the sand top.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + 2, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + 2, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                }

                if(index == 2)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                    // The both option rolls rifler or artillery separately for each spot and
                    // charges one qi per spawner.
                    int artilleryRiflerSelector2 = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector2 == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + 2, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + 2, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                }
            }

            if(enemyType == 1)
            {
                // Enemy type 1 ignores the budget size and places a single big shotgunner at the
                // platform's right end, two above it.
                GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(zoneEndingSpot.x - 2, bottomLeftCorner.y + platHeight + 2, 0), transform.rotation);
                EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                // rightPatrolX is the spawner's own position and leftPatrolX is x+2 at the same
                // height, spanning the platform.
                enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                enemySpawner.leftPatrolX = new Vector2(bottomLeftCorner.x + 2, shotgunnerSpawner.transform.position.y);
                totalQi -= 1;
            }


        }
    }

    /// <summary>
    /// Builds a 16-wide water trap: a 6-wide sand column rising 0 to 10 above ground out of the
    /// water, an optional back-layer walkway 20 to 30 above ground, and up to two spawners on the
    /// walkway and column. It takes no enemy type and picks spawn spots from the walkway choice and
    /// the budget.
    /// </summary>
    void WaterGapPlat()
    {
        // Random.Range(1, 2) returns 1, so the loop runs once; each pass would start its own
        // 16-wide trap at the cursor the previous pass left.
        int numWaterTraps = Random.Range(1, 2);

        for (int currentTrap = 0; currentTrap < numWaterTraps; currentTrap++)
        {
            Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

            int zoneWidth = 16;
            zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

            // Walkway height above ground, 20 to 30 inclusive.
            int platHeight = Random.Range(20, 31);

            int platformLength = 6;

            // gapIndex 0 to 5 maps to a column height of 2 * gapIndex, 0 to 10 above ground; the
            // initial 4 is replaced in all six cases.
            int gapIndex = Random.Range(0, 6);
            int platColumn = 4;
            if (gapIndex == 0)
            {
                platColumn = 0;
            }

            if (gapIndex == 1)
            {
                platColumn = 2;
            }

            if (gapIndex == 2)
            {
                platColumn = 4;
            }

            if (gapIndex == 3)
            {
                platColumn = 6;
            }

            if (gapIndex == 4)
            {
                platColumn = 8;
            }

            if (gapIndex == 5)
            {
                platColumn = 10;
            }

            // The water-surface line at the zone's left edge; water and fillers are measured from
            // here.
            Vector2Int sandPlatformEnding = bottomLeftCorner + new Vector2Int(0, -proceduralDropToWater);
            Vector2Int platformBottomLeftCorner = sandPlatformEnding + new Vector2Int(2, 0);

            // The column's left edge sits 2, 4, 6 or 8 units into the zone; even offsets keep it
            // on a 2-unit cell edge.
            int spawnColumn = Random.Range(0, 4);

            if (spawnColumn == 0)
            {
                platformBottomLeftCorner = sandPlatformEnding + new Vector2Int(2, 0);
            }
            if (spawnColumn == 1)
            {
                platformBottomLeftCorner = sandPlatformEnding + new Vector2Int(4, 0);
            }
            if (spawnColumn == 2)
            {
                platformBottomLeftCorner = sandPlatformEnding + new Vector2Int(6, 0);
            }
            if (spawnColumn == 3)
            {
                platformBottomLeftCorner = sandPlatformEnding + new Vector2Int(8, 0);
            }

            // The column is 6 wide and its y is the column top, ground + platColumn. Example at
            // (200, 50), spawnColumn 1, gapIndex 3: column x 204 to 210, top at 56.
            Vector2Int platformBottomRightCorner = new Vector2Int(platformBottomLeftCorner.x + platformLength, bottomLeftCorner.y + platColumn);

            // Column centre, left + 3, used for the column spawn.
            int platformCenter = (platformBottomRightCorner.x - platformBottomLeftCorner.x) / 2 + platformBottomLeftCorner.x;

            // Fill in map with water
            for (int x = sandPlatformEnding.x / waterTileSize; x < platformBottomLeftCorner.x / waterTileSize; x++)
            {
                // Water left of the column, from the filler top up to the row below the water
                // line: with defaults at ground 50, cells 100 to 101, rows 3 to 23.
                for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < sandPlatformEnding.y / waterTileSize; y++)
                {
                    parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
                }
            }

            // Sand filler under the left water, rows from the zone bottom up to and including the
            // filler top.
            for (int x = sandPlatformEnding.x / sandTileSize; x < platformBottomLeftCorner.x / sandTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }

            // The column is solid sand from the zone bottom to its top, so it stands up through
            // the water.
            for (int x = platformBottomLeftCorner.x / sandTileSize; x < platformBottomRightCorner.x / sandTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= platformBottomRightCorner.y / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }

            // Sand filler under the water to the right of the column.
            for (int x = platformBottomRightCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }

            // Water right of the column, same rows as the left part.
            for (int x = platformBottomRightCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < sandPlatformEnding.y / waterTileSize; y++)
                {
                    parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
                }
            }

            //top or bottom wayblock
            int wayBlockSelector = Random.Range(0, 2);

            // Coin flip: 0 adds the back-layer walkway across x+2 to x+13 with railing, 1 leaves
            // it out.
            if (wayBlockSelector == 0)
            {
                for (int x = bottomLeftCorner.x + 2; x < zoneEndingSpot.x - 2; x++)
                {
                    parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, bottomLeftCorner.y + platHeight, 0), tiles.oneWayPlat);
                    parents.railingBackParent.SetTile(new Vector3Int(x, bottomLeftCorner.y + platHeight + 1, 0), tiles.railing);
                }

                // Walkway posts at x+3 and x+12 start one unit below the water surface.
                for (int y = sandPlatformEnding.y - 1; y < bottomLeftCorner.y + platHeight; y++)
                {
                    parents.oneWayPlatBackParent.SetTile(new Vector3Int(bottomLeftCorner.x + 3, y, 0), tiles.oneWayPlat);
                    parents.oneWayPlatBackParent.SetTile(new Vector3Int(zoneEndingSpot.x - 4, y, 0), tiles.oneWayPlat);
                }
            }

            
            
            // Needs at least one qi; the zone can otherwise be left with terrain only.
            if (spawnEnemies && totalQi >= 1)
            {

                //Spawn top, bottom, both
                int typeSelect = Random.Range(0, 2);

                // Without the walkway the column is the only spot.
                if(wayBlockSelector == 1)
                {
                    typeSelect = 1;   //bottom, this is bottom because we cant and shouldnt put spawns up top
                }

                // Both spots cost two, so the 0..2 draw is made only with a walkway and more than
                // 1 qi; with exactly 1 left and a walkway, the earlier 0..1 draw stands.
                if (totalQi > 1)
                {
                    if(wayBlockSelector == 0)  //top
                    {
                        typeSelect = Random.Range(0, 3);
                    }
                    else   //bottom
                    {
                        typeSelect = 1;   
                    }
                    

                }

                if (typeSelect == 0)  //artillery or rifler top
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Top spawn at the zone centre x+8, three above the walkway.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platHeight + 3, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platHeight + 3, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                }

                if (typeSelect == 1)   //artillery or rifler platform
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Column spawn at its centre, two above its top.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(platformCenter, platformBottomRightCorner.y + 2, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(platformCenter, platformBottomRightCorner.y + 2, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                }

                if (typeSelect == 2)   //artillery or rifler both
                {
                    // Both spots roll rifler or artillery separately, one qi each.
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platHeight + 3, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platHeight + 3, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                    int artilleryRiflerSelector2 = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector2 == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(platformCenter, platformBottomRightCorner.y + 2, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(platformCenter, platformBottomRightCorner.y + 2, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                }



            }
        }
    }

    /// <summary>
    /// Builds a 16-wide water zone: sand filler at the bottom, water up to proceduralDropToWater
    /// below ground, and a back-layer one-way platform 0 to 10 above ground on two posts, with one
    /// spawner on it when enemies are on.
    /// </summary>
    void WaterPlat(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);


        int zoneWidth = 16;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        // Platform height above ground, 0 to 10 inclusive.
        int platUD = Random.Range(0, 11);
        // The water surface, ground minus the drop; water rows stop below it and posts start one
        // under it.
        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;

        // Fill in map with water and bottom background platform
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            // Water rows from (ground - sandHeight + filler)/size up to, not including, (ground -
            // drop)/size: at ground 50 with defaults, rows 3 to 23.
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        // Sand filler rows from the zone bottom up to and including the filler top, 0 to 3 at
        // ground 50.
        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Platform and railing use the back-layer tilemaps and span x+2 to x+13.
        for (int x = bottomLeftCorner.x + 2; x < zoneEndingSpot.x - 2; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, bottomLeftCorner.y + platUD, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, bottomLeftCorner.y + platUD + 1, 0), tiles.railing);
        }

        // Posts at x+3 and x+12 from one below the water surface up to the platform.
        for (int y = platformHeight - 1; y < bottomLeftCorner.y + platUD; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(bottomLeftCorner.x + 3, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(zoneEndingSpot.x - 4, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            if (enemyType == 0)
            {
                int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                if (artilleryRiflerSelector == 1)
                {
                    // enemyType 0 places a single spawner at the zone centre x+8, two above the
                    // platform, regardless of the remaining budget beyond 1.
                    GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platUD + 2, 0), transform.rotation);
                    totalQi -= 1;
                }
                else
                {
                    GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platUD + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.mobile = false;
                    totalQi -= 1;
                }
            }

            if(enemyType == 1)
            {
                // enemyType 1: big shotgunner at the right end, with leftPatrolX at x+2.
                GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(zoneEndingSpot.x - 2, bottomLeftCorner.y + platUD + 2, 0), transform.rotation);
                EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                enemySpawner.leftPatrolX = new Vector2(bottomLeftCorner.x + 2, shotgunnerSpawner.transform.position.y);
                totalQi -= 1;
            }

        } 

    }

    /// <summary>
    /// Builds a 26-wide water zone with two overlapping platforms, the first near ground level on
    /// the front layer and the second 8 to 10 higher on the back layer, each on two posts.
    /// enemyType 0 places one or two spawners on them; enemyType 1 places one big shotgunner on
    /// either.
    /// </summary>
    void WaterDoublePlat(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 26;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        //LeftAlways
        int leftFirstPlat = bottomLeftCorner.x + Random.Range(4, 9);   //4-8
        // The first platform reaches from its left pick to at least the zone's middle, x+13.
        int rightFirstPlat = Random.Range(bottomLeftCorner.x + zoneWidth / 2, zoneEndingSpot.x);  //13-25

        // The second platform starts between x+8 and x+12 and ends in the last four units of the
        // zone.
        int leftSecondPlat = bottomLeftCorner.x + Random.Range(zoneWidth / 2 - 5, zoneWidth / 2);  //8-12
        int rightSecondPlat = Random.Range(zoneEndingSpot.x - 4, zoneEndingSpot.x);    //22-25

        // First platform from one below ground to ten above; the second is stacked 8 to 10 higher.
        int firstPlatHeight = bottomLeftCorner.y + Random.Range(-1, 11);
        int secondPlatHeight = firstPlatHeight + Random.Range(8, 11);

        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;

        // Fill in map with water and bottom background platform
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // The two overlap in x (the second starts at x+12 or earlier, the first ends at x+13 or
        // later) and are written to separate front and back tilemaps.
        for (int x = leftFirstPlat; x < rightFirstPlat; x++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(x, firstPlatHeight, 0), tiles.oneWayPlat);
            parents.railingParent.SetTile(new Vector3Int(x, firstPlatHeight + 1, 0), tiles.railing);
        }

        // Posts one in from each end of the first platform, from one below the water surface up to
        // it.
        for (int y = platformHeight - 1; y < firstPlatHeight; y++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(leftFirstPlat + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatParent.SetTile(new Vector3Int(rightFirstPlat - 2, y, 0), tiles.oneWayPlat);
        }

        // Second platform and railing on the back-layer tilemaps.
        for (int x = leftSecondPlat; x < rightSecondPlat; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, secondPlatHeight, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, secondPlatHeight + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < secondPlatHeight; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(leftSecondPlat + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(rightSecondPlat - 2, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            // 0 first platform, 1 second platform, 2 both; the two-spawner option is drawn only
            // when totalQi > 1.
            int spawnSelector = Random.Range(0, 2);   //spawn top, bottom, both

            if (enemyType == 0)
            {
                if(totalQi > 1)
                {
                    spawnSelector = Random.Range(0, 3);
                }

                if (spawnSelector == 0)
                {
                    //artillery or rifler top
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Random x over the platform's inner part; with left x+4 and right x+20
                        // this is x+6 to x+17.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                }

                if (spawnSelector == 1)
                {
                    //artillery or rifler bottom
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Spawn one row above the second platform at a random inner x.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();

                        int mobileSelector = Random.Range(0, 2);
                        if (mobileSelector == 0)
                        {
                            enemySpawner.mobile = false;
                        }
                        else
                        {
                            enemySpawner.mobile = false;
                        }
                        totalQi -= 1;
                    }
                }

                if (spawnSelector == 2)
                {
                    //artillery or rifler top
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // The both option charges one qi per spawner, two in all.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                    //artillery or rifler bottom
                    int artilleryRiflerSelector2 = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector2 == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();

                        int mobileSelector = Random.Range(0, 2);
                        if (mobileSelector == 0)
                        {
                            enemySpawner.mobile = false;
                        }
                        else
                        {
                            enemySpawner.mobile = false;
                        }
                        totalQi -= 1;
                    }
                }
            }

            // enemyType 1 flips a coin between the two platforms; the shotgunner starts two in
            // from the right end and leftPatrolX is two in from the left.
            if(enemyType == 1)
            {
                //top stage shotgunner
                if(Random.Range(0, 2) == 0)
                {
                    // First-platform shotgunner, two above it.
                    GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(rightFirstPlat - 2, firstPlatHeight + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(leftFirstPlat + 2, shotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
                else
                {
                    GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(rightSecondPlat - 2, secondPlatHeight + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(leftSecondPlat + 2, shotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
            }


        }
    }

    /// <summary>
    /// Same layout and spawn rules as WaterDoublePlat, followed by a 6-wide sand block up to ground
    /// + 14 just past the zone and a cactus on its top; the cursor ends past the block at the
    /// original ground height.
    /// </summary>
    void WaterDoublePlatSandRight(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 26;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        //LeftAlways
        int leftFirstPlat = bottomLeftCorner.x + Random.Range(4, 9);   //4-8
        int rightFirstPlat = Random.Range(bottomLeftCorner.x + zoneWidth / 2, zoneEndingSpot.x);  //13-25

        int leftSecondPlat = bottomLeftCorner.x + Random.Range(zoneWidth / 2 - 5, zoneWidth / 2);  //8-12
        int rightSecondPlat = Random.Range(zoneEndingSpot.x - 4, zoneEndingSpot.x);    //22-25

        int firstPlatHeight = bottomLeftCorner.y + Random.Range(-1, 11);
        int secondPlatHeight = firstPlatHeight + Random.Range(8, 11);

        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;

        // Width of the sand block appended after the water part.
        int sandRightOffset = 6;

        // Fill in map with water and bottom background platform
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int x = leftFirstPlat; x < rightFirstPlat; x++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(x, firstPlatHeight, 0), tiles.oneWayPlat);
            parents.railingParent.SetTile(new Vector3Int(x, firstPlatHeight + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < firstPlatHeight; y++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(leftFirstPlat + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatParent.SetTile(new Vector3Int(rightFirstPlat - 2, y, 0), tiles.oneWayPlat);
        }

        for (int x = leftSecondPlat; x < rightSecondPlat; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, secondPlatHeight, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, secondPlatHeight + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < secondPlatHeight; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(leftSecondPlat + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(rightSecondPlat - 2, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            int spawnSelector = Random.Range(0, 2);   //spawn top, bottom, both

            // enemyType 0 uses the same one-or-two placement as WaterDoublePlat, with two only
            // when totalQi > 1.
            if (enemyType == 0)
            {
                if(totalQi > 1)
                {
                    spawnSelector = Random.Range(0, 3);
                }
                if (spawnSelector == 0)
                {
                    //artillery or rifler top
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                }

                if (spawnSelector == 1)
                {
                    //artillery or rifler bottom
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();

                        int mobileSelector = Random.Range(0, 2);
                        if (mobileSelector == 0)
                        {
                            enemySpawner.mobile = false;
                        }
                        else
                        {
                            enemySpawner.mobile = false;
                        }
                        totalQi -= 1;
                    }
                }

                if (spawnSelector == 2)
                {
                    //artillery or rifler top
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                    //artillery or rifler bottom
                    int artilleryRiflerSelector2 = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector2 == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();

                        int mobileSelector = Random.Range(0, 2);
                        if (mobileSelector == 0)
                        {
                            enemySpawner.mobile = false;
                        }
                        else
                        {
                            enemySpawner.mobile = false;
                        }
                        totalQi -= 1;
                    }
                }
            }
            // enemyType 1: coin flip between the two platforms for a single shotgunner.
            if (enemyType == 1)
            {
                //top stage shotgunner
                if (Random.Range(0, 2) == 0)
                {
                    GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(rightFirstPlat - 2, firstPlatHeight + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(leftFirstPlat + 2, shotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
                else
                {
                    GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(rightSecondPlat - 2, secondPlatHeight + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(leftSecondPlat + 2, shotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
            }


        }

        // Block cells, e.g. for a zone at (200, 50): columns 226/2 = 113 to 115 and rows 0 to (50
        // + 14)/2 = 32.
        for (int x = zoneEndingSpot.x / sandTileSize; x < (zoneEndingSpot.x + sandRightOffset) / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y + 14) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // The cursor moves past the block before the cactus call, because SpawnEndCactus places
        // relative to zoneEndingSpot.
        zoneEndingSpot = zoneEndingSpot + new Vector2Int(sandRightOffset, 0);

        // Lands at (block right edge - 3, ground + 16), two rows above the block top.
        SpawnEndCactus(0, 14);
    }

    /// <summary>
    /// Builds a 26-wide water zone whose first platform spans the whole zone one unit above ground,
    /// with a second back-layer platform 11 to 30 above it. Spawn rules match WaterDoublePlat,
    /// except that enemyType 1 always places the shotgunner on the bridge.
    /// </summary>
    void BridgePlat(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 26;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        //LeftAlways
        int leftFirstPlat = bottomLeftCorner.x;
        // The bridge runs from x to x+25, edge to edge of the zone.
        int rightFirstPlat = zoneEndingSpot.x; 

        int leftSecondPlat = bottomLeftCorner.x + Random.Range(zoneWidth / 2 - 5, zoneWidth / 2);  //8-12
        int rightSecondPlat = Random.Range(zoneEndingSpot.x - 4, zoneEndingSpot.x);    //22-25

        // One above ground level.
        int firstPlatHeight = bottomLeftCorner.y + 1;
        // Random.Range(11, 31) gives 11 to 30 above the bridge.
        int secondPlatHeight = firstPlatHeight + Random.Range(11, 31);

        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;

        // Fill in map with water and bottom background platform
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int x = leftFirstPlat; x < rightFirstPlat; x++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(x, firstPlatHeight, 0), tiles.oneWayPlat);
            parents.railingParent.SetTile(new Vector3Int(x, firstPlatHeight + 1, 0), tiles.railing);
        }

        // Bridge posts at x+1 and x+24, from one below the water surface.
        for (int y = platformHeight - 1; y < firstPlatHeight; y++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(leftFirstPlat + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatParent.SetTile(new Vector3Int(rightFirstPlat - 2, y, 0), tiles.oneWayPlat);
        }

        for (int x = leftSecondPlat; x < rightSecondPlat; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, secondPlatHeight, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, secondPlatHeight + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < secondPlatHeight; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(leftSecondPlat + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(rightSecondPlat - 2, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            int spawnSelector = Random.Range(0, 2);   //spawn top, bottom, both

            // enemyType 0: 0 bridge, 1 upper platform, 2 both when totalQi > 1.
            if (enemyType == 0)
            {
                if(totalQi > 1)
                {
                    spawnSelector = Random.Range(0, 3);
                }

                if (spawnSelector == 0)
                {
                    //artillery or rifler top
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Bridge spawn x from x+2 to x+23.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                }

                if (spawnSelector == 1)
                {
                    //artillery or rifler bottom
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();

                        int mobileSelector = Random.Range(0, 2);
                        if (mobileSelector == 0)
                        {
                            enemySpawner.mobile = false;
                        }
                        else
                        {
                            enemySpawner.mobile = false;
                        }
                        totalQi -= 1;
                    }
                }

                if (spawnSelector == 2)
                {
                    //artillery or rifler top
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftFirstPlat + 2, rightFirstPlat - 2), firstPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }

                    //artillery or rifler bottom
                    int artilleryRiflerSelector2 = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector2 == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftSecondPlat + 2, rightSecondPlat - 2), secondPlatHeight + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();

                        int mobileSelector = Random.Range(0, 2);
                        if (mobileSelector == 0)
                        {
                            enemySpawner.mobile = false;
                        }
                        else
                        {
                            enemySpawner.mobile = false;
                        }
                        totalQi -= 1;
                    }
                }
            }
            if (enemyType == 1)
            {
                //top stage shotgunner
                GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(rightFirstPlat - 2, firstPlatHeight + 2, 0), transform.rotation);
                // Shotgunner at x+24 on the bridge, with leftPatrolX at x+2.
                EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                enemySpawner.leftPatrolX = new Vector2(leftFirstPlat + 2, shotgunnerSpawner.transform.position.y);
                totalQi -= 1;
            }


        }
    }

    /// <summary>
    /// Builds five 8-wide one-way platforms over water, each 8 units higher than the last and
    /// shifted -4 to +8 in x, kept inside the 26-wide zone. Up to two static riflers go on chosen
    /// platforms; with 1 qi left the zone may place none.
    /// </summary>
    void RisingPlats()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 26;
        int platLength = 8;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);


        int platSeperation = 8;

        // Per-step x shift, -4 to 8 inclusive, because the draw adds 1 to platMaxX.
        int platMinX = -4;
        int platMaxX = 8;

        int numPlats = 5;

        // The first platform begins 0 to 8 units into the zone at ground height.
        Vector2Int startPlat = new Vector2Int(Random.Range(bottomLeftCorner.x, bottomLeftCorner.x + 9), bottomLeftCorner.y);
        Vector2Int endPlat = new Vector2Int(startPlat.x + platLength, startPlat.y);


        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;


        // firstEnemyPlat 0 gives one rifler on platform 1 or 2; 1 gives a rifler on 3 or 4 only; 2
        // gives one of each. Platform 0 never gets one.
        int firstEnemyPlat = Random.Range(0, 3);
        int firstEnemySelect = Random.Range(0, 2);

        // -1 matches no platform number, so no rifler is placed for that slot.
        int secondEnemyPlat = -1;
        if (firstEnemyPlat == 0 || firstEnemyPlat == 2)
        {
            if (firstEnemySelect == 0)
            {
                secondEnemyPlat = 1;
            }
            else
            {
                secondEnemyPlat = 2;
            }
        }



        int thirdEnemyPlat = -1;
        int thirdEnemySelect = Random.Range(0, 2);

        // The upper rifler is allowed only with more than one qi left, so at totalQi 1 a
        // firstEnemyPlat of 1 places nothing.
        if (totalQi > 1)
        {
            if (firstEnemyPlat == 1 || firstEnemyPlat == 2)
            {
                if (thirdEnemySelect == 0)
                {
                    thirdEnemyPlat = 3;
                }
                else
                {
                    thirdEnemyPlat = 4;
                }
            }
        }
        

        // Fill in map with water and bottom background platform
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            // Water across the whole zone, with the sand filler below, as in the other water
            // zones.
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int platNum = 0; platNum < numPlats; platNum++)
        {
            for (int x = startPlat.x; x < endPlat.x; x++)
            {
                parents.oneWayPlatParent.SetTile(new Vector3Int(x, startPlat.y, 0), tiles.oneWayPlat);
                parents.railingParent.SetTile(new Vector3Int(x, startPlat.y + 1, 0), tiles.railing);
            }


            if (spawnEnemies)
            {
                // Rifler at the platform centre, startPlat.x + 4, one above it.
                if (platNum == secondEnemyPlat)
                {
                    GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(startPlat.x + platLength / 2, startPlat.y + 1, 0), transform.rotation);
                    EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.mobile = false;
                    totalQi -= 1;
                }

                if (platNum == thirdEnemyPlat)
                {
                    GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(startPlat.x + platLength / 2, startPlat.y + 1, 0), transform.rotation);
                    EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.mobile = false;
                    totalQi -= 1;
                }
            }


            // Example at x 200: a platform at 204 shifted +6 moves to 210 and up 8; a shift that
            // lands at 198 re-rolls into 200 to 208; 219 or more is clamped to 218, so the
            // platform ends at the zone edge 226.
            startPlat = startPlat + new Vector2Int(Random.Range(platMinX, platMaxX + 1), platSeperation);
            if (startPlat.x <= bottomLeftCorner.x)
            {
                startPlat.x = Random.Range(bottomLeftCorner.x, bottomLeftCorner.x + 9);
            }
            if (startPlat.x >= zoneEndingSpot.x - platLength)
            {
                startPlat.x = zoneEndingSpot.x - platLength;
            }
            // The end is recomputed from the adjusted start each step.
            endPlat = startPlat + new Vector2Int(platLength, 0);
        }

    }

    /// <summary>
    /// Builds a 30-wide zone with a sand pillar between x+10 and x+20 rising to ground + 32,
    /// ground-height sand on both sides and a cactus on the pillar top. With enemies on, one of
    /// three stacked levels left of the pillar gets an 8-wide one-way platform and a static rifler;
    /// with them off, no platform is drawn.
    /// </summary>
    void RisingElevator()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 30;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        int elevatorHeight = 8;
        int elevatorWidth = 10;
        int elevatorPlatformSuspend = 8;

        // Random.Range(3, 4) returns 3.
        int elevatorCount = Random.Range(3, 4);

        // Platform span x+2 to x+10, ending at the pillar's left face; the first level is ground +
        // 8.
        Vector2Int elevatorPlatformBottomLeftCorner = new Vector2Int(bottomLeftCorner.x + elevatorWidth - elevatorPlatformSuspend, bottomLeftCorner.y + elevatorHeight);
        Vector2Int elevatorPlatformBottomRightCorner = new Vector2Int(bottomLeftCorner.x + elevatorWidth, elevatorPlatformBottomLeftCorner.y);

        // Which of the three levels receives the platform and rifler.
        int spawnIndex = Random.Range(0, elevatorCount);

        for (int currentElevator = 0; currentElevator < elevatorCount; currentElevator++)
        {
            if (spawnEnemies && currentElevator == spawnIndex)
            {
                for (int x = elevatorPlatformBottomLeftCorner.x; x < elevatorPlatformBottomRightCorner.x; x++)
                {
                    parents.oneWayPlatParent.SetTile(new Vector3Int(x, elevatorPlatformBottomLeftCorner.y, 0), tiles.oneWayPlat);
                    parents.railingParent.SetTile(new Vector3Int(x, elevatorPlatformBottomLeftCorner.y + 1, 0), tiles.railing);
                }

                // Rifler at x+6, one above the chosen platform: ground + 9, + 17 or + 25.
                GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(elevatorPlatformBottomLeftCorner.x + elevatorPlatformSuspend / 2, elevatorPlatformBottomLeftCorner.y + 1, 0), transform.rotation);
                EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.mobile = false;
                totalQi -= 1;
            }

            // Advanced for every level, used or not, so after three passes it sits at ground + 32,
            // which the pillar fill below uses as its top.
            elevatorPlatformBottomLeftCorner = elevatorPlatformBottomLeftCorner + new Vector2Int(0, elevatorHeight);
        }

        // Fill in map with sand
        for (int x = bottomLeftCorner.x / sandTileSize; x < (bottomLeftCorner.x + elevatorWidth) / sandTileSize; x++)
        {
            // Left floor at ground height, x to x+9.
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Fill in map with sand
        for (int x = (bottomLeftCorner.x + elevatorWidth) / sandTileSize; x < (bottomLeftCorner.x + elevatorWidth + elevatorWidth) / sandTileSize; x++)
        {
            // Pillar from the zone bottom to ground + 32: for a zone at (200, 50), cells 105 to
            // 109, rows 0 to 41.
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (elevatorPlatformBottomLeftCorner.y) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Fill in map with sand
        for (int x = (bottomLeftCorner.x + elevatorWidth + elevatorWidth) / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Cactus at x+15, ground + 34, two above the pillar top.
        SpawnCactus((elevatorPlatformBottomRightCorner.x + elevatorPlatformBottomRightCorner.x + elevatorWidth) / 2, elevatorPlatformBottomLeftCorner.y + 2);
    }

    /// <summary>
    /// Builds a solid sand zone 40, 50, 60 or 70 wide with two stacked one-way platforms at
    /// floorheight and twice floorheight above ground, each inset 0 to 15 from both zone ends. The
    /// number of spawners follows the remaining budget.
    /// </summary>
    void SandDoublePlat(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 40;

        // Uniform pick of the four widths.
        int rand = Random.Range(0, 4);

        if (rand == 0)
        {
            zoneWidth = 40;
        }
        if (rand == 1)
        {
            zoneWidth = 50;
        }
        if (rand == 2)
        {
            zoneWidth = 60;
        }
        if (rand == 3)
        {
            zoneWidth = 70;
        }
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        // First platform height; the second sits one more floorheight up (20 above ground by
        // default).
        int firstPlatform = bottomLeftCorner.y + floorheight;

        int secondPlatform = firstPlatform + floorheight;

        // Fill in map with sand
        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= bottomLeftCorner.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        //Plat1
        int startPlat1 = bottomLeftCorner.x + Random.Range(0, 16);
        // Ends are inset 0 to 15 from the zone's right edge.
        int endPlat1 = zoneEndingSpot.x - Random.Range(0, 16);

        //Plat2
        int startPlat2 = bottomLeftCorner.x + Random.Range(0, 16);
        int endPlat2 = zoneEndingSpot.x - Random.Range(0, 16);

        // Fill in map with one way plat
        for (int x = startPlat1; x < endPlat1; x++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(x, firstPlatform, 0), tiles.oneWayPlat);
            parents.railingParent.SetTile(new Vector3Int(x, firstPlatform + 1, 0), tiles.railing);
        }

        // Posts one in from each platform end, from two above ground up to the platform.
        for (int y = bottomLeftCorner.y + 2; y < firstPlatform; y++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(startPlat1 + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatParent.SetTile(new Vector3Int(endPlat1 - 2, y, 0), tiles.oneWayPlat);
        }

        // The second platform uses the back-layer tilemaps.
        for (int x = startPlat2; x < endPlat2; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, secondPlatform, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, secondPlatform + 1, 0), tiles.railing);
        }

        for (int y = bottomLeftCorner.y + 2; y < secondPlatform; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(startPlat2 + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(endPlat2 - 2, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            if (enemyType == 0)
            {

                // spawnEnemyIndex is the spawner count minus one, capped by the budget: 0 to 2
                // with more than 2 qi, 0 to 1 at 2, 0 at 1.
                int spawnEnemyIndex = 0;

                bool spawnBottom = false;
                bool spawnPlat1 = false;
                bool spawnPlat2 = false;

                if (totalQi > 2)
                {
                    spawnEnemyIndex = Random.Range(0, 3);
                }
                if (totalQi == 2)
                {
                    spawnEnemyIndex = Random.Range(0, 2);
                }
                if (totalQi == 1)
                {
                    spawnEnemyIndex = 0;
                }


                // One spawner on the ground, the first platform or the second, chosen uniformly.
                if (spawnEnemyIndex == 0)
                {
                    int spawnIndexSelector = Random.Range(0, 3);

                    if (spawnIndexSelector == 0)
                    {
                        spawnBottom = true;
                    }
                    if (spawnIndexSelector == 1)
                    {
                        spawnPlat1 = true;
                    }
                    if (spawnIndexSelector == 2)
                    {
                        spawnPlat2 = true;
                    }
                }
                // Two spawners on one of the three pairs of spots.
                if (spawnEnemyIndex == 1)
                {
                    int spawnIndexSelector = Random.Range(0, 3);

                    if (spawnIndexSelector == 0)
                    {
                        spawnBottom = true;
                        spawnPlat2 = true;
                    }
                    if (spawnIndexSelector == 1)
                    {
                        spawnBottom = true;
                        spawnPlat1 = true;
                    }
                    if (spawnIndexSelector == 2)
                    {
                        spawnPlat1 = true;
                        spawnPlat2 = true;
                    }

                }
                // All three spots.
                if (spawnEnemyIndex == 2)
                {
                    spawnBottom = true;
                    spawnPlat1 = true;
                    spawnPlat2 = true;
                }

                if (spawnBottom)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Ground spawn at the zone centre, two above the sand.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + 2, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + 2, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }
                if (spawnPlat1)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Platform spawn x from start + 3 to end - 4; with the largest insets on a
                        // 40-wide zone, start x+15 and end x+25, this is x+18 to x+21.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(startPlat1 + 3, endPlat1 - 3), firstPlatform + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(startPlat1 + 3, endPlat1 - 3), firstPlatform + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }

                if (spawnPlat2)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(startPlat2 + 3, endPlat2 - 3), secondPlatform + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(startPlat2 + 3, endPlat2 - 3), secondPlatform + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }


            }


            if (enemyType == 1)     
            {
                // enemyType 1: one big shotgunner on the ground, the first platform or the second,
                // each spanning from two in at the right to two in at the left.
                int shotgunSelector = Random.Range(0, 3);

                if(shotgunSelector == 0)
                {
                    // Ground shotgunner at the zone's right end, with leftPatrolX at x+2.
                    GameObject bigShotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(zoneEndingSpot.x - 2, bottomLeftCorner.y + 3, 0), transform.rotation);
                    EnemySpawner enemySpawner = bigShotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = bigShotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(bottomLeftCorner.x + 2, bigShotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
                if(shotgunSelector == 1)
                {
                    GameObject bigShotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(endPlat1 - 2, firstPlatform + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = bigShotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = bigShotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(startPlat1 + 2, bigShotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
                if (shotgunSelector == 2)
                {
                    GameObject bigShotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(endPlat2 - 2, secondPlatform + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = bigShotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = bigShotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(startPlat2 + 2, bigShotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
                

            }
        }
    }

    /// <summary>
    /// Builds an 80-wide zone with a long first platform at floorheight and two shorter platforms
    /// one floorheight higher, one over each half. placement picks a water basin or solid sand; the
    /// ground spawns at the quarter points are used only on sand.
    /// </summary>
    void SandDoubleLongPlat(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 80;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        int firstPlatform = bottomLeftCorner.y + floorheight;

        int secondPlatform = firstPlatform + floorheight;

        // Platforms 2 and 3 share one height; platform 2 ends at or before zoneCenter and platform
        // 3 starts at or after it, so they never share a column.
        int thirdPlatform = secondPlatform;

        // Zone centre, x+40.
        int zoneCenter = (bottomLeftCorner.x + zoneEndingSpot.x) / 2;

        //Plat1
        int startPlat1 = bottomLeftCorner.x + Random.Range(0, 8);
        // The first platform starts 0 to 7 in and ends 0 to 15 short of the right edge.
        int endPlat1 = zoneEndingSpot.x - Random.Range(0, 16);

        //Plat2
        int startPlat2 = bottomLeftCorner.x + Random.Range(0, 16);
        int endPlat2 = zoneCenter - Random.Range(0, 16);

        //Plat3
        int startPlat3 = zoneCenter + Random.Range(0, 16);
        int endPlat3 = zoneEndingSpot.x - Random.Range(0, 16);


        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;
        // 0 water basin with sand filler, 1 solid sand up to ground.
        int placement = Random.Range(0, 2);

        if (placement == 0)
        {
            // Fill in map with water and bottom background platform
            for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
                {
                    parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
                }
            }

            for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }
        }
        else
        {
            // Solid sand from the zone bottom up to ground.
            for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= bottomLeftCorner.y / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }
        }


        if (placement == 0)
        {
            // Fill in map with one way plat
            for (int x = startPlat1; x < endPlat1; x++)
            {
                parents.oneWayPlatParent.SetTile(new Vector3Int(x, firstPlatform, 0), tiles.oneWayPlat);
                parents.railingParent.SetTile(new Vector3Int(x, firstPlatform + 1, 0), tiles.railing);
            }

            for (int y = platformHeight - 1; y < firstPlatform; y++)
            {
                parents.oneWayPlatParent.SetTile(new Vector3Int(startPlat1 + 1, y, 0), tiles.oneWayPlat);
                parents.oneWayPlatParent.SetTile(new Vector3Int(endPlat1 - 2, y, 0), tiles.oneWayPlat);
            }
        }
        else
        {
            // Fill in map with one way plat
            for (int x = startPlat1; x < endPlat1; x++)
            {
                parents.oneWayPlatParent.SetTile(new Vector3Int(x, firstPlatform, 0), tiles.oneWayPlat);
                parents.railingParent.SetTile(new Vector3Int(x, firstPlatform + 1, 0), tiles.railing);
            }

            // On sand the first platform's posts start two above ground instead of below the water
            // surface.
            for (int y = bottomLeftCorner.y + 2; y < firstPlatform; y++)
            {
                parents.oneWayPlatParent.SetTile(new Vector3Int(startPlat1 + 1, y, 0), tiles.oneWayPlat);
                parents.oneWayPlatParent.SetTile(new Vector3Int(endPlat1 - 2, y, 0), tiles.oneWayPlat);
            }
        }

        for (int x = startPlat2; x < endPlat2; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, secondPlatform, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, secondPlatform + 1, 0), tiles.railing);
        }

        // Posts for platforms 2 and 3 start at one below the water surface in both placements.
        for (int y = platformHeight - 1; y < secondPlatform; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(startPlat2 + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(endPlat2 - 2, y, 0), tiles.oneWayPlat);
        }

        for (int x = startPlat3; x < endPlat3; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, thirdPlatform, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, thirdPlatform + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < thirdPlatform; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(startPlat3 + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(endPlat3 - 2, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            if (enemyType == 0)
            {
                // Spawner count minus one, capped by the budget: each qi above 1 allows one more,
                // up to five with more than 4 qi.
                int spawnEnemyIndex = 0;

                bool spawnLeft = false;
                bool spawnRight = false;
                bool spawnPlat1 = false;
                bool spawnPlat2 = false;
                bool spawnPlat3 = false;

                if (totalQi > 4)
                {
                    spawnEnemyIndex = Random.Range(0, 5);
                }
                if (totalQi == 4)
                {
                    spawnEnemyIndex = Random.Range(0, 4);
                }
                if (totalQi == 3)
                {
                    spawnEnemyIndex = Random.Range(0, 3);
                }
                if (totalQi == 2)
                {
                    spawnEnemyIndex = Random.Range(0, 2);
                }
                if (totalQi == 1)
                {
                    spawnEnemyIndex = 0;
                }


                // One of five spots.
                if (spawnEnemyIndex == 0)
                {
                    int spawnIndexSelector = Random.Range(0, 5);

                    if (spawnIndexSelector == 0)
                    {
                        spawnLeft = true;
                    }
                    if (spawnIndexSelector == 1)
                    {
                        spawnRight = true;
                    }
                    if (spawnIndexSelector == 2)
                    {
                        spawnPlat1 = true;
                    }
                    if (spawnIndexSelector == 3)
                    {
                        spawnPlat2 = true;
                    }
                    if (spawnIndexSelector == 4)
                    {
                        spawnPlat3 = true;
                    }
                }
                // Two spots, in one of five pairings; the pairings that use a coin flip split
                // between left/right or platform 2/3.
                if (spawnEnemyIndex == 1)
                {
                    int spawnIndexSelector = Random.Range(0, 5);

                    if (spawnIndexSelector == 0)
                    {
                        spawnPlat3 = true;
                        spawnPlat2 = true;
                    }
                    if (spawnIndexSelector == 1)
                    {
                        spawnLeft = true;
                        spawnRight = true;
                    }
                    if (spawnIndexSelector == 2)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            spawnPlat2 = true;
                        }
                        else
                        {
                            spawnPlat3 = true;
                        }

                        if (Random.Range(0, 2) == 0)
                        {
                            spawnLeft = true;
                        }
                        else
                        {
                            spawnRight = true;
                        }

                    }
                    if (spawnIndexSelector == 3)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            spawnPlat2 = true;
                        }
                        else
                        {
                            spawnPlat3 = true;
                        }

                        spawnPlat1 = true;

                    }
                    if (spawnIndexSelector == 4)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            spawnLeft = true;
                        }
                        else
                        {
                            spawnRight = true;
                        }

                        spawnPlat1 = true;
                    }

                }
                // Three spots, in one of three patterns.
                if (spawnEnemyIndex == 2)
                {
                    int spawnIndexSelector = Random.Range(0, 3);

                    if (spawnIndexSelector == 0)
                    {
                        spawnPlat2 = true;
                        spawnPlat3 = true;
                        if (Random.Range(0, 2) == 0)
                        {
                            spawnLeft = true;
                        }
                        else
                        {
                            spawnRight = true;
                        }

                    }
                    if (spawnIndexSelector == 1)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            spawnPlat2 = true;
                        }
                        else
                        {
                            spawnPlat3 = true;
                        }

                        spawnLeft = true;
                        spawnRight = true;
                    }
                    if (spawnIndexSelector == 2)
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            spawnPlat2 = true;
                        }
                        else
                        {
                            spawnPlat3 = true;
                        }
                        if (Random.Range(0, 2) == 0)
                        {
                            spawnLeft = true;
                        }
                        else
                        {
                            spawnRight = true;
                        }

                        spawnPlat1 = true;
                    }

                }
                // Four spots: all five set, then the drawn one cleared.
                if (spawnEnemyIndex == 3)
                {
                    int spawnIndexSelector = Random.Range(0, 5);

                    spawnLeft = true;
                    spawnRight = true;
                    spawnPlat1 = true;
                    spawnPlat2 = true;
                    spawnPlat3 = true;

                    if (spawnIndexSelector == 0)
                    {
                        spawnLeft = false;
                    }
                    if (spawnIndexSelector == 1)
                    {
                        spawnRight = false;
                    }
                    if (spawnIndexSelector == 2)
                    {
                        spawnPlat1 = false;
                    }
                    if (spawnIndexSelector == 3)
                    {
                        spawnPlat2 = false;
                    }
                    if (spawnIndexSelector == 4)
                    {
                        spawnPlat3 = false;
                    }
                }
                // All five spots.
                if (spawnEnemyIndex == 4)
                {
                    spawnLeft = true;
                    spawnRight = true;
                    spawnPlat1 = true;
                    spawnPlat2 = true;
                    spawnPlat3 = true;
                }

                // Ground spawns need the sand floor; on water they are skipped and not charged, so
                // the zone may place fewer spawners than drawn.
                if (placement == 1)
                {
                    if (spawnLeft)
                    {
                        int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                        if (artilleryRiflerSelector == 1)
                        {
                            // Left quarter point, (zoneCenter - x)/2 + x = x+20, two above ground.
                            GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneCenter - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + 2, 0), transform.rotation);
                            totalQi -= 1;
                        }
                        else
                        {
                            GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneCenter - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + 2, 0), transform.rotation);
                            EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                            enemySpawner.mobile = false;
                            totalQi -= 1;
                        }
                    }
                    if (spawnRight)
                    {
                        int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                        if (artilleryRiflerSelector == 1)
                        {
                            // Right quarter point, x+60.
                            GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - zoneCenter) / 2 + zoneCenter, bottomLeftCorner.y + 2, 0), transform.rotation);
                            totalQi -= 1;
                        }
                        else
                        {
                            GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - zoneCenter) / 2 + zoneCenter, bottomLeftCorner.y + 2, 0), transform.rotation);
                            EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                            enemySpawner.mobile = false;
                            totalQi -= 1;
                        }
                    }
                }
                if (spawnPlat1)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(startPlat1 + 3, endPlat1 - 3), firstPlatform + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(startPlat1 + 3, endPlat1 - 3), firstPlatform + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }
                if (spawnPlat2)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(startPlat2 + 3, endPlat2 - 3), secondPlatform + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(startPlat2 + 3, endPlat2 - 3), secondPlatform + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }
                if (spawnPlat3)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(startPlat3 + 3, endPlat3 - 3), thirdPlatform + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(startPlat3 + 3, endPlat3 - 3), thirdPlatform + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }
            }


            if (enemyType == 1)
            {
                // enemyType 1: one big shotgunner on one of the three platforms, starting two in
                // from its right end.
                int shotgunSelector = Random.Range(0, 3);

                if (shotgunSelector == 0)
                {
                    GameObject bigShotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(endPlat1 - 2, firstPlatform + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = bigShotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = bigShotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(startPlat1 + 2, bigShotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
                if (shotgunSelector == 1)
                {
                    GameObject bigShotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(endPlat2 - 2, secondPlatform + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = bigShotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = bigShotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(startPlat2 + 2, bigShotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
                if (shotgunSelector == 2)
                {
                    GameObject bigShotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(endPlat3 - 2, thirdPlatform + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = bigShotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = bigShotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(startPlat3 + 2, bigShotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }


            }
        }
    }

    /// <summary>
    /// Builds a water zone 40 to 70 wide with a front platform at floorheight and a back platform
    /// at twice floorheight, each inset randomly from the zone ends. enemyType 0 puts one or two
    /// spawners on them; enemyType 1 puts one shotgunner on either.
    /// </summary>
    void WaterDoublePlatJump(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 40;

        // Uniform pick of the four widths.
        int rand = Random.Range(0, 4);

        if (rand == 0)
        {
            zoneWidth = 40;
        }
        if (rand == 1)
        {
            zoneWidth = 50;
        }
        if (rand == 2)
        {
            zoneWidth = 60;
        }
        if (rand == 3)
        {
            zoneWidth = 70;
        }

        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        int firstPlatform = bottomLeftCorner.y + floorheight;

        int secondPlatform = firstPlatform + floorheight;

        // The lower platform starts 0 to 6 in and ends 0 to 15 short of the right edge.
        int leftSide = bottomLeftCorner.x + Random.Range(0, 7);
        int rightSide = zoneEndingSpot.x - Random.Range(0, 16);

        // The upper platform's ends are both inset 0 to 15.
        int leftOpposite = bottomLeftCorner.x + Random.Range(0, 16);
        int rightOpposite = zoneEndingSpot.x - Random.Range(0, 16);

        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;

        // Fill in map with water and furthest platforms
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            // Water and sand filler across the full zone width.
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int x = leftSide; x < rightSide; x++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(x, firstPlatform, 0), tiles.oneWayPlat);
            parents.railingParent.SetTile(new Vector3Int(x, firstPlatform + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < firstPlatform; y++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(leftSide + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatParent.SetTile(new Vector3Int(rightSide - 2, y, 0), tiles.oneWayPlat);
        }

        for (int x = leftOpposite; x < rightOpposite; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, secondPlatform, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, secondPlatform + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < secondPlatform; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(leftOpposite + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(rightOpposite - 2, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            if (enemyType == 0)
            {
                int spawnEnemyIndex = 0;
                bool spawnLeft = false;
                bool spawnRight = false;
                // Two spawners only with at least 2 qi.
                if (totalQi >= 2)
                {
                    spawnEnemyIndex = Random.Range(0, 2);
                }
                if (totalQi == 1)
                {
                    spawnEnemyIndex = 0;
                }


                // One spawner, on either platform with equal odds.
                if (spawnEnemyIndex == 0)
                {
                    int spawnIndexSelector = Random.Range(0, 2);

                    if (spawnIndexSelector == 0)
                    {
                        spawnLeft = true;
                    }
                    if (spawnIndexSelector == 1)
                    {
                        spawnRight = true;
                    }
                }
                if (spawnEnemyIndex == 1)
                {
                    spawnLeft = true;
                    spawnRight = true;
                }

                // spawnLeft means the lower front platform, spawnRight the upper back one.
                if (spawnLeft)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Spawn x from start + 3 to end - 4 of the lower platform, one row above
                        // it.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftSide + 3, rightSide - 3), firstPlatform + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftSide + 3, rightSide - 3), firstPlatform + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }

                if (spawnRight)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(leftOpposite + 3, rightOpposite - 3), secondPlatform + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(leftOpposite + 3, rightOpposite - 3), secondPlatform + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }
            }

            if (enemyType == 1)
            {
                // enemyType 1 flips a coin between the two platforms for a single shotgunner.
                if(Random.Range(0, 2) == 0)
                {
                    GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(rightSide - 2, firstPlatform + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(leftSide + 2, shotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
                else
                {
                    GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(rightOpposite - 2, secondPlatform + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                    enemySpawner.leftPatrolX = new Vector2(leftOpposite + 2, shotgunnerSpawner.transform.position.y);
                    totalQi -= 1;
                }
            }
        }
    }

    /// <summary>
    /// Builds 2 to 4 solid sand steps, each 2 to 10 higher than the last and 10 to 30 long, with a
    /// spawner on the last step and a cactus at its right end. The cursor ends at the last step's
    /// right edge but back at the starting ground height.
    /// </summary>
    void RisingSteps()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);
        int platXMin = 5;
        int platXMax = 15;
        int platYMin = 1;
        int platYMax = 5;

        // Random.Range(2, 5) gives 2 to 4 steps.
        int numPlats = Random.Range(2, 5);
        int height;
        int length;

        Vector2Int currentBottomLeft = new Vector2Int(bottomLeftCorner.x, bottomLeftCorner.y);

        for (int i = 0; i < numPlats; i++)
        {
            // Heights and lengths are draws times 2, so step edges stay on 2-unit cell boundaries.
            height = Random.Range(platYMin, platYMax + 1) * 2;
            length = Random.Range(platXMin, platXMax + 1) * 2;

            // Heights accumulate: each step's top is the previous top plus this step's height.
            currentBottomLeft.y = currentBottomLeft.y + height;

            // Fill in map with sand
            for (int x = currentBottomLeft.x / sandTileSize; x < (currentBottomLeft.x + length) / sandTileSize; x++)
            {
                // Rows stop below the step top (strict <), unlike most fills in this class that
                // include the top row.
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y < currentBottomLeft.y / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }

            if (spawnEnemies)
            {
                // Only the last, highest step gets a spawner, and only with budget left.
                if(i == numPlats - 1)
                {
                    if (totalQi > 0)
                    {
                        int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                        if (artilleryRiflerSelector == 1)
                        {
                            // Spawn x from step start + 3 to step end - 4, one above the step top.
                            GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(currentBottomLeft.x + 3, currentBottomLeft.x + length - 3), currentBottomLeft.y + 1, 0), transform.rotation);
                            totalQi -= 1;
                        }
                        else
                        {
                            GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(currentBottomLeft.x + 3, currentBottomLeft.x + length - 3), currentBottomLeft.y + 1, 0), transform.rotation);
                            EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                            enemySpawner.mobile = false;
                            totalQi -= 1;
                        }
                    }
                    
                }
            }

            // The next step starts where this one ends.
            currentBottomLeft.x = currentBottomLeft.x + length;
        }
        // Example at (200, 50): steps of height 4 / length 20 and height 6 / length 10 give tops
        // 54 and 60 and leave the cursor at (230, 50), so the next zone starts at the old ground
        // below the last step.
        zoneEndingSpot = new Vector2Int(currentBottomLeft.x, bottomLeftCorner.y);
        // Cactus three units in from the end, at the last step's top (60 in the example).
        SpawnCactus(zoneEndingSpot.x - 3, currentBottomLeft.y);
    }

    /// <summary>
    /// Builds a 20-wide water zone with a back-layer platform 15 to 30 above ground on two posts
    /// and a hangingBlock6x6 placed at its centre at platform height; enemyType 0 puts a rifler or
    /// artillery on the platform, enemyType 1 a big shotgunner.
    /// </summary>
    void PlatHangBlockWater(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);


        int zoneWidth = 20;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        // Platform height above ground, 15 to 30 inclusive.
        int platUD = Random.Range(15, 31);
        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;

        // Fill in map with water and bottom background platform
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Platform and railing across x+2 to x+17.
        for (int x = bottomLeftCorner.x + 2; x < zoneEndingSpot.x - 2; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, bottomLeftCorner.y + platUD, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, bottomLeftCorner.y + platUD + 1, 0), tiles.railing);
        }

        // Posts at x+3 and x+16 from one below the water surface.
        for (int y = platformHeight - 1; y < bottomLeftCorner.y + platUD; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(bottomLeftCorner.x + 3, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(zoneEndingSpot.x - 4, y, 0), tiles.oneWayPlat);
        }

        // Block at (x+10, ground + platUD), the same point as the platform centre.
        Instantiate(physicsBlocks.hangingBlock6x6, new Vector2((bottomLeftCorner.x + zoneEndingSpot.x) / 2, bottomLeftCorner.y + platUD), transform.rotation);

        if (spawnEnemies)
        {
            if (enemyType == 0)
            {
                int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                if (artilleryRiflerSelector == 1)
                {
                    // Spawn at the centre x+10, two above the platform.
                    GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platUD + 2, 0), transform.rotation);
                    totalQi -= 1;
                }
                else
                {
                    GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((zoneEndingSpot.x - bottomLeftCorner.x) / 2 + bottomLeftCorner.x, bottomLeftCorner.y + platUD + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.mobile = false;
                    totalQi -= 1;
                }
            }
            if (enemyType == 1)
            {
                // Shotgunner four in from the right end; leftPatrolX is x+4.
                GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(zoneEndingSpot.x - 4, bottomLeftCorner.y + platUD + 2, 0), transform.rotation);
                EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                enemySpawner.leftPatrolX = new Vector2(bottomLeftCorner.x + 4, shotgunnerSpawner.transform.position.y);
                totalQi -= 1;
            }

        }

    }

    /// <summary>
    /// Builds a 50-wide water zone ending in a 10-wide sand pillar up to ground + 30, with three
    /// one-way platforms on front, back and far-back layers at ground + 1, + floorheight and + 2
    /// floorheight, the upper two in random order. enemyType 0 places up to three spawners;
    /// enemyType 1 one shotgunner on the first platform.
    /// </summary>
    void PlatClimbSandPillar(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 50;
        int platHeight = 30;
        int blockOffset = 10;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        // The first platform sits just above ground; the coin flip below decides which of the
        // other two is higher.
        int firstPlat = bottomLeftCorner.y + 1;
        int secondPlat = firstPlat + floorheight;
        int thirdPlat = firstPlat + floorheight + floorheight;

        // Example at (200, 50): poleOne 200 to 206.
        int poleOne = bottomLeftCorner.x + Random.Range(0, 7);
        // poleTwo is 10 to 14 short of the zone end, 236 to 240 in the example, so it never passes
        // the pillar face at 240.
        int poleTwo = zoneEndingSpot.x - Random.Range(blockOffset, blockOffset + 5);
        // poleThree is 8 to 15 left of poleTwo.
        int poleThree = poleTwo - Random.Range(8, 16);
        // platCenter is poleThree minus 0 to 2, the right end of the far-back platform.
        int platCenter = Random.Range(poleThree - 2, poleThree + 1);
        // poleFour is 8 to 13 left of platCenter, the far-back platform's left end.
        int poleFour = platCenter - Random.Range(8, 14);

        bool smallPole = true;

        // Both orders are assigned explicitly; the first branch repeats the initial values.
        if(Random.Range(0, 2) == 0)
        {
            secondPlat = firstPlat + floorheight;
            thirdPlat = firstPlat + floorheight + floorheight;
        }
        else
        {
            thirdPlat = firstPlat + floorheight;
            secondPlat = firstPlat + floorheight + floorheight;
        }


        // When poleTwo lands exactly 10 from the end it sits at the pillar's left face, and its
        // post is skipped.
        if(poleTwo == zoneEndingSpot.x - blockOffset)
        {
            smallPole = false;
        }
        
        // The pillar covers the last 10 units from the zone bottom up to ground + 30; in the
        // example, cells 120 to 124 and rows 0 to 40.
        Vector2Int bottomLeftZoneThree = new Vector2Int(zoneEndingSpot.x - blockOffset, bottomLeftCorner.y - sandHeight);
        Vector2Int topRightZoneThree = new Vector2Int(zoneEndingSpot.x, bottomLeftCorner.y + platHeight);

        int platformHeight = bottomLeftCorner.y - proceduralDropToWater;

        // Fill in map with water and bottom background platform
        for (int x = bottomLeftCorner.x / waterTileSize; x < bottomLeftZoneThree.x / waterTileSize; x++)
        {
            // Water and filler only left of the pillar, cells 100 to 119 in the example.
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < platformHeight / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < bottomLeftZoneThree.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int x = bottomLeftZoneThree.x / sandTileSize; x < topRightZoneThree.x / sandTileSize; x++)
        {
            for (int y = bottomLeftZoneThree.y / sandTileSize; y <= topRightZoneThree.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // The first platform runs from poleOne to the pillar face with a single post, at poleOne +
        // 1.
        for (int x = poleOne; x < bottomLeftZoneThree.x; x++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(x, firstPlat, 0), tiles.oneWayPlat);
            parents.railingParent.SetTile(new Vector3Int(x, firstPlat + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < firstPlat; y++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(poleOne + 1, y, 0), tiles.oneWayPlat);
        }

        // Second platform from poleThree to poleTwo on the back layer.
        for (int x = poleThree; x < poleTwo; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, secondPlat, 0), tiles.oneWayPlat);
            parents.railingBackParent.SetTile(new Vector3Int(x, secondPlat + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < secondPlat; y++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(poleThree + 1, y, 0), tiles.oneWayPlat);
            if (smallPole)
            {
                parents.oneWayPlatBackParent.SetTile(new Vector3Int(poleTwo - 2, y, 0), tiles.oneWayPlat);
            }
        }

        // Third platform from poleFour to platCenter on the far-back layer.
        for (int x = poleFour; x < platCenter; x++)
        {
            parents.oneWayPlatFarBackParent.SetTile(new Vector3Int(x, thirdPlat, 0), tiles.oneWayPlat);
            parents.railingFarBackParent.SetTile(new Vector3Int(x, thirdPlat + 1, 0), tiles.railing);
        }

        for (int y = platformHeight - 1; y < thirdPlat; y++)
        {
            parents.oneWayPlatFarBackParent.SetTile(new Vector3Int(poleFour + 1, y, 0), tiles.oneWayPlat);
            parents.oneWayPlatFarBackParent.SetTile(new Vector3Int(platCenter - 2, y, 0), tiles.oneWayPlat);
        }

        if (spawnEnemies)
        {
            if(enemyType == 0)
            {
                bool spawnOne = false;
                bool spawnTwo = false;
                bool spawnThree = false;

                // Selector ranges: 0 to 2 is one spawner; 0 to 5 at totalQi 2 adds the three
                // pairs; 0 to 6 above 2 also allows all three.
                int spawnerTypeSelector = Random.Range(0, 3);

                if (totalQi == 2)
                {
                    spawnerTypeSelector = Random.Range(0, 6);
                }

                if (totalQi > 2)
                {
                    spawnerTypeSelector = Random.Range(0, 7);
                }

                // Cases 0 to 2 pick one platform, 3 to 5 a pair, 6 all three.
                switch (spawnerTypeSelector)
                {
                    case 0:
                        spawnOne = true;
                        break;
                    case 1:
                        spawnTwo = true;
                        break;
                    case 2:
                        spawnThree = true;
                        break;
                    case 3:
                        spawnOne = true;
                        spawnTwo = true;
                        break;
                    case 4:
                        spawnOne = true;
                        spawnThree = true;
                        break;
                    case 5:
                        spawnThree = true;
                        spawnTwo = true;
                        break;
                    case 6:
                        spawnThree = true;
                        spawnTwo = true;
                        spawnOne = true;
                        break;
                }

                if (spawnOne)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Spawn x from poleOne + 2 to the pillar face minus 3, one above the first
                        // platform.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(poleOne + 2, bottomLeftZoneThree.x - 2), firstPlat + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(poleOne + 2, bottomLeftZoneThree.x - 2), firstPlat + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }
                if (spawnTwo)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Spawn x across the second platform, two in from each end.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(poleThree + 2, poleTwo - 2), secondPlat + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(poleThree + 2, poleTwo - 2), secondPlat + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }
                if (spawnThree)
                {
                    int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                    if (artilleryRiflerSelector == 1)
                    {
                        // Spawn x across the far-back platform, two in from each end.
                        GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(poleFour + 2, platCenter - 2), thirdPlat + 1, 0), transform.rotation);
                        totalQi -= 1;
                    }
                    else
                    {
                        GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(poleFour + 2, platCenter - 2), thirdPlat + 1, 0), transform.rotation);
                        EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                        enemySpawner.mobile = false;
                        totalQi -= 1;
                    }
                }
            }

            if (enemyType == 1)
            {
                // Shotgunner four in from the pillar face on the first platform, with leftPatrolX
                // at poleOne + 2.
                GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(bottomLeftZoneThree.x - 4, firstPlat + 2, 0), transform.rotation);
                EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                enemySpawner.leftPatrolX = new Vector2(poleOne + 2, shotgunnerSpawner.transform.position.y);
                totalQi -= 1;
            }
        }
    }

    /// <summary>
    /// Builds a shaft that drops the ground 40 units: a sand ledge at ground height for the first
    /// 10 units, then two 4-wide sand pillars at x+20 and x+60 with a shallow sand basin of water
    /// between them, and far below a water pool with a 10-wide one-way platform. The cursor moves
    /// to (x+64, ground - 40), so later zones build on the lower ground. Example at (200, 50):
    /// cursor ends at (264, 10).
    /// </summary>
    void DropDownWaterPlat()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int offset = 10;
        int height = 40;
        int width = 44;
        int platWidth = 10;

        // Bottom of the drop, ground minus the water drop minus 40; y 8 in the example.
        int botDrop = bottomLeftCorner.y - proceduralDropToWater - height;

        int platHeight = 10;
        int platFirst = 4;
        int sectionOffset = 4;
        int platThird = 6;

        // Left edge of the shaft at ground height, x+10.
        Vector2Int startFirst = new Vector2Int(bottomLeftCorner.x + offset, bottomLeftCorner.y);
        // Bottom of the left ledge's sand, 40 + sandHeight below ground; y -40 in the example.
        Vector2Int startSecond = new Vector2Int(bottomLeftCorner.x, bottomLeftCorner.y - height - sandHeight);
        // Deep water starts above a filler strip at x+10; y -34 in the example.
        Vector2Int startWater = new Vector2Int(startFirst.x, startSecond.y + proceduralSandFillerHeight);

        // Right edge of the deep water at x+64 and its surface height, botDrop.
        Vector2Int endFirst = new Vector2Int(startFirst.x + platWidth + width, botDrop);

        // Left pillar from x+20 to x+24, from ground - 10 up to ground.
        Vector2Int firstPlatStart = new Vector2Int(bottomLeftCorner.x + offset + platWidth, bottomLeftCorner.y - platHeight);
        Vector2Int firstPlatEnd = new Vector2Int(firstPlatStart.x + sectionOffset, bottomLeftCorner.y);

        // Right pillar from x+60 to x+64, same heights.
        Vector2Int secondPlatStart = new Vector2Int(firstPlatStart.x + width - sectionOffset, bottomLeftCorner.y - platHeight);
        Vector2Int secondPlatEnd = new Vector2Int(secondPlatStart.x + sectionOffset, bottomLeftCorner.y);

        // Basin floor between the pillars, from ground - 10 to ground - 6.
        Vector2Int thirdPlatStart = new Vector2Int(firstPlatEnd.x, firstPlatStart.y);
        Vector2Int thirdPlatEnd = new Vector2Int(secondPlatStart.x, firstPlatStart.y + platFirst);

        // Fill in map with Dirt
        for (int x = firstPlatStart.x / sandTileSize; x < firstPlatEnd.x / sandTileSize; x++)
        {
            // Negative rows use C# integer division, which truncates toward zero; with the
            // defaults the coordinates here are even, so no row is lost.
            for (int y = firstPlatStart.y / sandTileSize; y <= firstPlatEnd.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }
        for (int x = secondPlatStart.x / sandTileSize; x < secondPlatEnd.x / sandTileSize; x++)
        {
            for (int y = secondPlatStart.y / sandTileSize; y <= secondPlatEnd.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }
        for (int x = thirdPlatStart.x / sandTileSize; x < thirdPlatEnd.x / sandTileSize; x++)
        {
            for (int y = thirdPlatStart.y / sandTileSize; y <= thirdPlatEnd.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Water in the basin from its floor top up to ground row; cells 112 to 129, rows 22 to 25
        // in the example.
        for (int x = thirdPlatStart.x / waterTileSize; x < thirdPlatEnd.x / waterTileSize; x++)
        {
            for (int y = thirdPlatEnd.y / waterTileSize; y <= bottomLeftCorner.y / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        // Deep platform from x+10 to x+19 at botDrop + 2, which equals the new cursor height; y 10
        // in the example.
        for (int x = startFirst.x; x < startFirst.x + 10; x++)
        {
            parents.oneWayPlatParent.SetTile(new Vector3Int(x, endFirst.y + 2, 0), tiles.oneWayPlat);
            parents.railingParent.SetTile(new Vector3Int(x, endFirst.y + 3, 0), tiles.railing);
        }

        // Fill in map with water
        for (int x = startWater.x / waterTileSize; x < endFirst.x / waterTileSize; x++)
        {
            // Deep water from x+10 to x+63: cells 105 to 131, rows -17 to 3 in the example.
            for (int y = startWater.y / waterTileSize; y < endFirst.y / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        // Fill in map with sand
        for (int x = startWater.x / sandTileSize; x < endFirst.x / sandTileSize; x++)
        {
            // Sand floor under the deep water, rows -20 to -17 in the example.
            for (int y = (startWater.y - proceduralSandFillerHeight) / sandTileSize; y <= startWater.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Fill in map with sand
        for (int x = startSecond.x / sandTileSize; x < startFirst.x / sandTileSize; x++)
        {
            // Left ledge from the deep bottom to ground: cells 100 to 104, rows -20 to 25 in the
            // example.
            for (int y = startSecond.y / sandTileSize; y <= startFirst.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Two blocks on the basin floor, at x+30 and x+54.
        Instantiate(physicsBlocks.hangingBlock6x6, new Vector2(thirdPlatStart.x + platThird, thirdPlatStart.y), transform.rotation);
        Instantiate(physicsBlocks.hangingBlock6x6, new Vector2(thirdPlatEnd.x - platThird, thirdPlatStart.y), transform.rotation);

        if (spawnEnemies)
        {
            if (totalQi > 0)
            {
                int artilleryRiflerSelector = Random.Range(0, riflerVsArtillery + 1);
                if (artilleryRiflerSelector == 1)
                {
                    // Spawner on top of the left pillar, at x+22 and ground + 2.
                    GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3((firstPlatEnd.x + firstPlatStart.x) / 2, firstPlatEnd.y + 2, 0), transform.rotation);
                    totalQi -= 1;
                }
                else
                {
                    GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3((firstPlatEnd.x + firstPlatStart.x) / 2, firstPlatEnd.y + 2, 0), transform.rotation);
                    EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                    enemySpawner.mobile = false;
                    totalQi -= 1;
                }
            }
        }

        // New cursor at the shaft's right edge, 40 units below the old ground.
        zoneEndingSpot = new Vector2Int(endFirst.x, endFirst.y + proceduralDropToWater);
    }

    /// <summary>
    /// Builds a 48-wide indoor section on sand: back-layer floors at floorheight and twice
    /// floorheight, side walls that each appear with 75% odds per storey, a background of townWall
    /// tiles and a two-row roof at three floorheights. Spawns static riflers on one or two storeys,
    /// or one rifler plus artillery on the roof.
    /// </summary>
    void SmallIndoor()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 48;

        // Building height, 30 with the default floorheight.
        int height = floorheight * 3;
        int roofEnd = bottomLeftCorner.y + height;

        // Percent chance each wall segment is drawn; Random.Range(0f, 100f) includes both ends.
        float wallChance = 75;

        // Storey heights: ground + 1, + 11 and + 21 with defaults, used as rifler heights.
        int firstPlatHeight = bottomLeftCorner.y + 1;
        int secondPlatHeight = bottomLeftCorner.y + floorheight + 1;
        int thirdPlatHeight = bottomLeftCorner.y + floorheight * 2 + 1;
        int spawnHeight = roofEnd + 4;

        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        // Floors span x+4 to x+43; walls stand at x+4 and x+42.
        int startPlat = bottomLeftCorner.x + 4;
        int endPlat = zoneEndingSpot.x - 6;

        Vector2Int buildingBottomLeftCorner = bottomLeftCorner + new Vector2Int(zoneWidth, 0);



        // Fill in map with sand
        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= bottomLeftCorner.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }


        // Upper floors only; the ground floor is the sand itself, and there are no railings.
        for (int x = startPlat; x < zoneEndingSpot.x - 4; x++)
        {
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, secondPlatHeight, 0), tiles.oneWayPlat);
            parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, thirdPlatHeight, 0), tiles.oneWayPlat);
        }

        if (Random.Range(0f, 100f) <= wallChance)
        {
            // Wall rows, e.g. at ground 50: first storey cells 26 to 30, second 31 to 35, third 36
            // to 39, stopping below the roof row at 40.
            for (int y = (bottomLeftCorner.y + 2) / buildingTileSize; y < (bottomLeftCorner.y + floorheight + 2) / buildingTileSize; y++)
            {
                parents.wallParent.SetTile(new Vector3Int(startPlat / buildingTileSize, y, 0), tiles.wall);
            }
        }
        if (Random.Range(0f, 100f) <= wallChance)
        {
            for (int y = (bottomLeftCorner.y + 2) / buildingTileSize; y < (bottomLeftCorner.y + floorheight + 2) / buildingTileSize; y++)
            {
                parents.wallParent.SetTile(new Vector3Int(endPlat / buildingTileSize, y, 0), tiles.wall);
            }
        }
        if (Random.Range(0f, 100f) <= wallChance)
        {
            for (int y = (bottomLeftCorner.y + floorheight + 2) / buildingTileSize; y < (bottomLeftCorner.y + 2 * floorheight + 2) / buildingTileSize; y++)
            {
                parents.wallParent.SetTile(new Vector3Int(startPlat / buildingTileSize, y, 0), tiles.wall);
            }
        }
        if (Random.Range(0f, 100f) <= wallChance)
        {
            for (int y = (bottomLeftCorner.y + floorheight + 2) / buildingTileSize; y < (bottomLeftCorner.y + 2 * floorheight + 2) / buildingTileSize; y++)
            {
                parents.wallParent.SetTile(new Vector3Int(endPlat / buildingTileSize, y, 0), tiles.wall);
            }
        }
        if (Random.Range(0f, 100f) <= wallChance)
        {
            for (int y = (bottomLeftCorner.y + 2 * floorheight + 2) / buildingTileSize; y < (bottomLeftCorner.y + 3 * floorheight + 1) / buildingTileSize; y++)
            {
                parents.wallParent.SetTile(new Vector3Int(startPlat / buildingTileSize, y, 0), tiles.wall);
            }
        }
        if (Random.Range(0f, 100f) <= wallChance)
        {
            for (int y = (bottomLeftCorner.y + 2 * floorheight + 2) / buildingTileSize; y < (bottomLeftCorner.y + 3 * floorheight + 1) / buildingTileSize; y++)
            {
                parents.wallParent.SetTile(new Vector3Int(endPlat / buildingTileSize, y, 0), tiles.wall);
            }
        }

        // Background tiles every townWallSize units in both directions, starting at x+4 and ground
        // + 2.
        for (int x = startPlat; x < zoneEndingSpot.x - 4; x += townWallSize)
        {
            for (int y = bottomLeftCorner.y + 2; y < bottomLeftCorner.y + 2 + height; y += townWallSize)
            {
                parents.buildingBackParent.SetTile(new Vector3Int(x, y, 0), tiles.townWall);
            }
        }

        // Lower roof row at roofEnd/size from x+2 to x+45, row 40 at ground 50.
        for (int x = (bottomLeftCorner.x + 2) / buildingTileSize; x < (zoneEndingSpot.x - 2) / buildingTileSize; x++)
        {
            parents.roofParent.SetTile(new Vector3Int(x, roofEnd / buildingTileSize, 0), tiles.roofMid);
        }

        // Upper roof row one cell higher, inset two more units at each end.
        for (int x = startPlat / buildingTileSize; x < (zoneEndingSpot.x - 4) / buildingTileSize; x++)
        {
            parents.roofParent.SetTile(new Vector3Int(x, (roofEnd + 2) / buildingTileSize, 0), tiles.roofMid);
        }


        if (spawnEnemies)
        {
            // 0 to 2 pick one storey; with more than 1 qi, 3 to 5 pick two storeys and 6 adds
            // artillery on the roof plus one storey.
            int spawnIndexSelector = Random.Range(0, 3);
            if (totalQi > 1)
            {
                spawnIndexSelector = Random.Range(0, 7);
            }

            bool spawnFirst = false;
            bool spawnSecond = false;
            bool spawnThird = false;
            bool spawnArtillery = false;

            if(spawnIndexSelector == 0)
            {
                spawnFirst = true;
            }
            if(spawnIndexSelector == 1)
            {
                spawnSecond = true;
            }
            if(spawnIndexSelector == 2)
            {
                spawnThird = true;
            }
            if (spawnIndexSelector == 3)
            {
                spawnThird = true;
                spawnSecond = true;
            }
            if (spawnIndexSelector == 4)
            {
                spawnFirst = true;
                spawnSecond = true;
            }
            if (spawnIndexSelector == 5)
            {
                spawnThird = true;
                spawnFirst = true;
            }
            if(spawnIndexSelector == 6)
            {
                spawnArtillery = true;

                int artilleryIndex = Random.Range(0, 3);
                if (artilleryIndex == 0)
                {
                    spawnFirst = true;
                }
                else if (artilleryIndex == 1)
                {
                    spawnSecond = true;
                }
                else if (artilleryIndex == 2)
                {
                    spawnThird = true;
                }
            }

            //Rifler
            if(spawnFirst)
            {
                // Rifler x from x+10 to x+36, one above the first storey.
                GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(startPlat + 6, endPlat - 5), firstPlatHeight + 1, 0), transform.rotation);
                EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.mobile = false;
                totalQi -= 1;
            }
            if (spawnSecond)
            {
                GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(startPlat + 6, endPlat - 5), secondPlatHeight + 1, 0), transform.rotation);
                EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.mobile = false;
                totalQi -= 1;
            }
            if (spawnThird)
            {
                GameObject riflerSpawner = Instantiate(enemyTile.riflerSpawner, new Vector3(Random.Range(startPlat + 6, endPlat - 5), thirdPlatHeight + 1, 0), transform.rotation);
                EnemySpawner enemySpawner = riflerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.mobile = false;
                totalQi -= 1;
            }
            //Artillery
            if (spawnArtillery)
            {
                // Artillery four above the roof line, at a random x across the building.
                GameObject artillerySpawner = Instantiate(enemyTile.artillerySpawner, new Vector3(Random.Range(startPlat + 6, endPlat - 5), spawnHeight, 0), transform.rotation);
                totalQi -= 1;
            }
        }
    }

    /// <summary>
    /// Builds an 80-wide water zone with a sand block and a big shotgunner, in one of the layouts
    /// selected by shotgunIndex.
    /// </summary>
    void FlatShotgunner()
    {

        // Selects the layout: 0 a raised block, 1 the block plus a high back platform.
        int shotgunIndex = Random.Range(0, 2);

        if (shotgunIndex == 0)
        {
            Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

            int zoneWidth = 80;
            zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

            int height = 4;
            int width = 6;

            int botDrop = bottomLeftCorner.y - proceduralDropToWater;

            // Block from x+6, two below the water surface.
            Vector2Int startTwo = new Vector2Int(bottomLeftCorner.x + width, botDrop - 2);
            // Block top at ground + 4, ending 6 short of the zone end. Example at (200, 50): cells
            // 103 to 136, rows 23 to 26.
            Vector2Int endTwo = new Vector2Int(zoneEndingSpot.x - width, bottomLeftCorner.y + height);

            // Middle of the block, x+40, used as leftPatrolX.
            int center = (startTwo.x + endTwo.x) / 2;
            // Fill in map with water
            for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < botDrop / waterTileSize; y++)
                {
                    parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
                }
            }

            for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }
            for (int x = startTwo.x / sandTileSize; x < endTwo.x / sandTileSize; x++)
            {
                for (int y = startTwo.y / sandTileSize; y < endTwo.y / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }

            if (spawnEnemies)
            {
                // Shotgunner at x+70, two above the block top, walking back to the middle.
                GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(endTwo.x - 4, endTwo.y + 2, 0), transform.rotation);
                EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                enemySpawner.leftPatrolX = new Vector2(center, shotgunnerSpawner.transform.position.y);
                totalQi -= 1;
            }
        }

        if (shotgunIndex == 1)
        {
            Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

            int zoneWidth = 80;
            zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

            int height = 4;
            int width = 6;
            int sectionHeight = 4;

            int botDrop = bottomLeftCorner.y - proceduralDropToWater;

            // The back platform sits 20 above the block top.
            int platHeight = 20;

            Vector2Int startTwo = new Vector2Int(bottomLeftCorner.x + width, botDrop - 2);
            // Platform from x+10 to x+70 at ground + 24.
            Vector2Int platTwoStart = new Vector2Int(startTwo.x + sectionHeight, bottomLeftCorner.y + height + platHeight);

            Vector2Int endTwo = new Vector2Int(zoneEndingSpot.x - width, bottomLeftCorner.y + height);
            Vector2Int platTwoEnd = new Vector2Int(endTwo.x - sectionHeight, bottomLeftCorner.y + height + platHeight);

            int center = (startTwo.x + endTwo.x) / 2;
            // Fill in map with water
            for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < botDrop / waterTileSize; y++)
                {
                    parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
                }
            }

            for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }
            for (int x = startTwo.x / sandTileSize; x < endTwo.x / sandTileSize; x++)
            {
                for (int y = startTwo.y / sandTileSize; y < endTwo.y / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }

            for (int x = platTwoStart.x; x < platTwoEnd.x; x++)
            {
                parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, platTwoStart.y, 0), tiles.oneWayPlat);
                parents.railingBackParent.SetTile(new Vector3Int(x, platTwoStart.y + 1, 0), tiles.railing);
            }

            // Posts from one below the block top up to the platform.
            for (int y = endTwo.y - 1; y < platTwoStart.y; y++)
            {
                
                parents.oneWayPlatBackParent.SetTile(new Vector3Int(platTwoStart.x + 1, y, 0), tiles.oneWayPlat);
                parents.oneWayPlatBackParent.SetTile(new Vector3Int(platTwoEnd.x - 2, y, 0), tiles.oneWayPlat);
            }

            if (spawnEnemies)
            {
                // Shotgunner on the platform at x+67, with leftPatrolX at x+13.
                GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(platTwoEnd.x - 3, platTwoEnd.y + 2, 0), transform.rotation);
                EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                enemySpawner.leftPatrolX = new Vector2(platTwoStart.x + 3, shotgunnerSpawner.transform.position.y);
                totalQi -= 1;
            }
        }

        // Layout with two 4-wide pillars at x+6 and x+70 reaching ground, a sand mass between them
        // up to ground - 20, and a platform across the pillar tops.
        if (shotgunIndex == 2)
        {
            Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

            int zoneWidth = 80;
            zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

            int pillarHeight = 20;
            int height = 0;
            int width = 6;
            int pillarWidth = 4;

            int botDrop = bottomLeftCorner.y - proceduralDropToWater;

            // Left pillar base two above the zone bottom.
            Vector2Int startTwo = new Vector2Int(bottomLeftCorner.x + width, bottomLeftCorner.y - sandHeight + 2);
            // Left pillar from x+6 to x+10, top at ground.
            Vector2Int leftPillarTop = new Vector2Int(startTwo.x + pillarWidth, bottomLeftCorner.y + height);
            Vector2Int rightPillarTop = new Vector2Int(zoneEndingSpot.x - width, leftPillarTop.y);
            // Right pillar from x+70 to x+74, from the same base.
            Vector2Int rightPillarBottom = new Vector2Int(rightPillarTop.x - pillarWidth, startTwo.y);
            Vector2Int middleStart = new Vector2Int(leftPillarTop.x, startTwo.y);
            // Middle sand from x+10 to x+70, up to ground - 20.
            Vector2Int middleEnd = new Vector2Int(rightPillarBottom.x, bottomLeftCorner.y - pillarHeight);
            // Platform at ground + 1 from x+10 to x+69.
            Vector2Int platStart = leftPillarTop + new Vector2Int(0, 1);
            Vector2Int platEnd = new Vector2Int(rightPillarBottom.x, rightPillarTop.y + 1);

            // Fill in map with water
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < botDrop / waterTileSize; y++)
            {
                // Water only outside the pillars, in x+0 to x+5 and x+74 to x+79.
                for (int x = bottomLeftCorner.x / waterTileSize; x < startTwo.x / waterTileSize; x++)
                {
                    parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
                }
                for (int x = rightPillarTop.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
                {
                    parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
                }
            }

            for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
            {
                for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }
            for (int x = startTwo.x / sandTileSize; x < leftPillarTop.x / sandTileSize; x++)
            {
                for (int y = startTwo.y / sandTileSize; y <= leftPillarTop.y / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }
            for (int x = rightPillarBottom.x / sandTileSize; x < rightPillarTop.x / sandTileSize; x++)
            {
                for (int y = rightPillarBottom.y / sandTileSize; y <= rightPillarTop.y / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }
            // Middle mass rows exclude the top, so the mass ends at ground - 21.
            for (int x = middleStart.x / sandTileSize; x < middleEnd.x / sandTileSize; x++)
            {
                for (int y = middleStart.y / sandTileSize; y < middleEnd.y / sandTileSize; y++)
                {
                    parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
                }
            }

            for(int x = platStart.x; x < platEnd.x; x++)
            {
                parents.oneWayPlatBackParent.SetTile(new Vector3Int(x, platStart.y, 0), tiles.oneWayPlat);
                parents.railingBackParent.SetTile(new Vector3Int(x, platStart.y + 1, 0), tiles.railing);
            }

            if (spawnEnemies)
            {
                // Shotgunner on the middle mass at x+67, ground - 18, beneath the platform.
                GameObject shotgunnerSpawner = Instantiate(enemyTile.bigShotgunnerSpawner, new Vector3(platEnd.x - 3, middleEnd.y + 2, 0), transform.rotation);
                EnemySpawner enemySpawner = shotgunnerSpawner.GetComponent<EnemySpawner>();
                enemySpawner.rightPatrolX = shotgunnerSpawner.transform.position;
                enemySpawner.leftPatrolX = new Vector2(platStart.x + 3, shotgunnerSpawner.transform.position.y);
                totalQi -= 1;
            }
        }
    }

    /// <summary>
    /// Builds an 80-wide water zone with a sand block from two below the water surface to ground +
    /// 4, between x+6 and x+74; with enemyType 1 and enemies on, a sasquatch spawner patrols the
    /// block.
    /// </summary>
    void FinalDest(int enemyType)
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 80;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        int height = 4;
        int width = 6;

        int botDrop = bottomLeftCorner.y - proceduralDropToWater;

        Vector2Int startTwo = new Vector2Int(bottomLeftCorner.x + width, botDrop - 2);
        Vector2Int endTwo = new Vector2Int(zoneEndingSpot.x - width, bottomLeftCorner.y + height);

        // Fill in map with water
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < botDrop / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }
        for (int x = startTwo.x / sandTileSize; x < endTwo.x / sandTileSize; x++)
        {
            for (int y = startTwo.y / sandTileSize; y < endTwo.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Spawner at x+71, two above the block top, with leftPatrolX at x+9.
        if (spawnEnemies && enemyType == 1)
        {
            GameObject sasquatchSpawner = Instantiate(enemyTile.sasquatchSpawner, new Vector3(endTwo.x - 3, endTwo.y + 2, 0), transform.rotation);
            EnemySpawner enemySpawner = sasquatchSpawner.GetComponent<EnemySpawner>();
            enemySpawner.rightPatrolX = sasquatchSpawner.transform.position;
            enemySpawner.leftPatrolX = new Vector2(startTwo.x + 3, sasquatchSpawner.transform.position.y);
            totalQi -= 1;
        }
    }

    /// <summary>
    /// Builds an 80-wide zone with two 6-wide sand pillars at x+12 and x+62 rising to ground + 12
    /// and a sand dip floor between them 4 below ground, water outside the pillars and under the
    /// dip. Example at (200, 50): pillars 212 to 218 and 262 to 268 from 40 up to 62, dip floor 218
    /// to 262 from 40 to 46, spawner at (258, 48).
    /// </summary>
    void UDip()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int zoneWidth = 80;
        zoneEndingSpot = new Vector2Int(bottomLeftCorner.x + zoneWidth, bottomLeftCorner.y);

        int mainHeight = 12;
        int outerWidth = 6;

        int botDrop = bottomLeftCorner.y - proceduralDropToWater;

        int innerHeight = 4;
        int innerWidth = 6;

        int innerDip = 6;

        // Left pillar from x+12, starting 10 below ground.
        Vector2Int innerOneStart = new Vector2Int(bottomLeftCorner.x + outerWidth + innerWidth, bottomLeftCorner.y - innerHeight - innerDip);
        Vector2Int innerOneEnd = new Vector2Int(innerOneStart.x + innerWidth, bottomLeftCorner.y + mainHeight);

        // Right pillar ends 12 short of the zone end.
        Vector2Int innerTwoEnd = new Vector2Int(zoneEndingSpot.x - outerWidth - innerWidth, bottomLeftCorner.y + mainHeight);
        Vector2Int innerTwoStart = new Vector2Int(innerTwoEnd.x - innerWidth, innerOneStart.y);

        // Dip floor from ground - 10 to ground - 4 between the pillars.
        Vector2Int dipBottomLeft = new Vector2Int(innerOneEnd.x, innerOneStart.y);
        Vector2Int dipTopRight = new Vector2Int(innerTwoStart.x, dipBottomLeft.y + innerDip);


        // Fill in map with water
        for (int x = bottomLeftCorner.x / waterTileSize; x < innerOneStart.x / waterTileSize; x++)
        {
            // Outer water up to the usual surface, left and right of the pillars.
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < botDrop / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }
        for (int x = innerTwoEnd.x / waterTileSize; x < zoneEndingSpot.x / waterTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < botDrop / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }
        for (int x = innerOneStart.x / waterTileSize; x < innerTwoEnd.x / waterTileSize; x++)
        {
            // Between the pillars the water stops at the dip floor's bottom row (inclusive).
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y <= dipBottomLeft.y / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }
        for (int x = innerOneStart.x / sandTileSize; x < innerOneEnd.x / sandTileSize; x++)
        {
            for (int y = innerOneStart.y / sandTileSize; y < innerOneEnd.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }
        for (int x = innerTwoStart.x / sandTileSize; x < innerTwoEnd.x / sandTileSize; x++)
        {
            for (int y = innerTwoStart.y / sandTileSize; y < innerTwoEnd.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int x = dipBottomLeft.x / sandTileSize; x < dipTopRight.x / sandTileSize; x++)
        {
            for (int y = dipBottomLeft.y / sandTileSize; y < dipTopRight.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }


        if (spawnEnemies)
        {
            // One jiangShi spawner on the dip floor, four in from the right pillar, with no
            // EnemySpawner fields set.
            GameObject jiangShiSpawner = Instantiate(enemyTile.jiangShiSpawner, new Vector3(innerTwoStart.x - 4, dipTopRight.y + 2, 0), transform.rotation);
            totalQi -= 1;
        }
    }

    /// <summary>
    /// Builds a water zone with three sand blocks at rising random heights and a billy spawner on
    /// the last, handing it two dynamite spots above the first two blocks. Example at (200, 50)
    /// with defaults: blocks from 210 to 220, 230 to 240 and 250 to 270, the spawner at x 266, and
    /// the cursor at (280, 50).
    /// </summary>
    void TwoCloudsOneStone()
    {
        Vector2Int bottomLeftCorner = new Vector2Int(zoneEndingSpot.x, zoneEndingSpot.y);

        int indent = 10;
        int randomYOne = 10;
        int randomYTwo = 10;
        int platLength = 10;
        int heightIndent = 10;
        int randomYThree = 10;

        int totalLength = 20;

        // The water surface, ground minus the drop; 48 in the example.
        int height = bottomLeftCorner.y - proceduralDropToWater;

        // First block bottom is ground plus 0, 2, 4, 6 or 8; multiplying by sandTileSize keeps it
        // on a cell edge. Its top is 10 higher.
        Vector2Int leftPlatStart = new Vector2Int(bottomLeftCorner.x + indent, bottomLeftCorner.y + Random.Range(0, randomYOne / sandTileSize) * sandTileSize);
        Vector2Int leftPlatEnd = new Vector2Int(leftPlatStart.x + platLength, leftPlatStart.y + heightIndent);

        // Second block bottom is an even value from the water surface up to 8 above it, 48 to 56
        // in the example.
        Vector2Int rightPlatThreeRandomHeight = new Vector2Int(leftPlatEnd.x + platLength, Random.Range(height / sandTileSize, (height + randomYTwo) / sandTileSize) * sandTileSize);
        Vector2Int rightPlatThree = new Vector2Int(rightPlatThreeRandomHeight.x + indent, rightPlatThreeRandomHeight.y + heightIndent);

        // Third block starts 4 below the water surface and runs 20 wide.
        Vector2Int rightPlatTwo = new Vector2Int(rightPlatThree.x + platLength, height - 4);

        // Third block top is the second block's top plus 0 to 8.
        Vector2Int rightPlatOneRandomHeight = new Vector2Int(rightPlatTwo.x + totalLength, rightPlatThree.y + Random.Range(0, randomYThree / sandTileSize) * sandTileSize);

        // Dynamite spots three above each of the first two blocks, at their centres.
        Vector2 dynamiteOneSpot = new Vector2((leftPlatStart.x + leftPlatEnd.x) / 2, leftPlatEnd.y + 3);
        Vector2 dynamiteTwoSpot = new Vector2((rightPlatThreeRandomHeight.x + rightPlatThree.x) / 2, rightPlatThree.y + 3);

        // The cursor ends 10 past the third block, back at ground height.
        zoneEndingSpot = new Vector2Int(rightPlatOneRandomHeight.x + 10, bottomLeftCorner.y);

        // Fill in map with water and bottom background platform
        for (int x = bottomLeftCorner.x / waterTileSize; x < zoneEndingSpot.x/ waterTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight )/ waterTileSize; y < height / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        for (int x = bottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int x = leftPlatStart.x / sandTileSize; x < leftPlatEnd.x / sandTileSize; x++)
        {
            for (int y = leftPlatStart.y / sandTileSize; y <= leftPlatEnd.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        for (int x = rightPlatThreeRandomHeight.x / sandTileSize; x < rightPlatThree.x / sandTileSize; x++)
        {
            for (int y = rightPlatThreeRandomHeight.y / sandTileSize; y <= rightPlatThree.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Third block from the water surface - 4 up to its random top.
        for (int x = rightPlatTwo.x / sandTileSize; x < rightPlatOneRandomHeight.x / sandTileSize; x++)
        {
            for (int y = rightPlatTwo.y / sandTileSize; y <= rightPlatOneRandomHeight.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }


        if (spawnEnemies)
        {
            GameObject billySpawner = Instantiate(enemyTile.billySpawner, new Vector3(rightPlatOneRandomHeight.x - 4, rightPlatOneRandomHeight.y + 1, 0), transform.rotation);
            EnemySpawner enemySpawner = billySpawner.GetComponent<EnemySpawner>();
            // The spawner receives both dynamite positions, first block's before second block's.
            enemySpawner.dynamiteSpots.Add(dynamiteOneSpot);
            enemySpawner.dynamiteSpots.Add(dynamiteTwoSpot);
            totalQi -= 1;
        }
    }

    /// <summary>
    /// Picks an unused ally type at random, places it at (x, y) and removes it from
    /// allyTypeSelection, so each type is used at most once.
    /// </summary>
    void SpawnAlly(int x, int y)
    {
        int index = Random.Range(0, allyTypeSelection.Count);
        int selection = allyTypeSelection[index];

        if(selection == 0)
        {
            SpawnCowboyGhost(x, y);
        }
        if(selection == 1)
        {
            SpawnBeeHive(x, y);
        }

        // Removing the used entry is what prevents a repeat; a third call with an empty list has
        // no entry to read.
        allyTypeSelection.RemoveAt(index);
    }


    void SpawnCowboyGhost(int x, int y)
    {
        GameObject ally = Instantiate(allies.ghost, new Vector3(x, y, 0), transform.rotation);
    }

    void SpawnBeeHive(int x, int y)
    {
        GameObject ally = Instantiate(allies.beeHive, new Vector3(x, y, 0), transform.rotation);
    }

    /// <summary>
    /// Builds a step up to a 50-wide door strip 8 above the current ground, a wall beyond it up to
    /// 60 above that, and the boss door prefab in the strip. Example at cursor (1000, 50): door
    /// strip from 1006 to 1056 at 58, wall cells 528 to 552 up to row 59, door at (1031, 59.5).
    /// </summary>
    void MakeBossRoomBilly()
    {
        Vector2Int bossBottomLeftCorner = zoneEndingSpot + new Vector2Int(6, 8);

        // Fill in map with sand

        for (int x = zoneEndingSpot.x / sandTileSize; x < bossBottomLeftCorner.x / sandTileSize; x++)
        {
            // A 6-wide ground filler at the old height between the last zone and the strip.
            for (int y = (zoneEndingSpot.y - sandHeight) / sandTileSize; y <= zoneEndingSpot.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // The cursor x moves to the strip's end; its y is left at the old ground.
        zoneEndingSpot.x = bossBottomLeftCorner.x + bossDoorZoneWidth;

        for (int x = bossBottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bossBottomLeftCorner.y - sandHeight) / sandTileSize; y <= bossBottomLeftCorner.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // A 50-wide wall block from the strip's bottom up to 60 above it.
        for (int x = zoneEndingSpot.x / sandTileSize; x < (zoneEndingSpot.x + 50) / sandTileSize; x++)
        {
            for (int y = (bossBottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bossBottomLeftCorner.y + 60) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Door at the strip centre, half of bossDoorZoneWidth in by integer division.
        GameObject BossDoorBilly = Instantiate(buildings.BossDoorBilly, new Vector3(bossBottomLeftCorner.x + bossDoorZoneWidth / 2, bossBottomLeftCorner.y + 1.5f, 0), transform.rotation);

        SpawnCactus(bossBottomLeftCorner.x + 30, bossBottomLeftCorner.y + 2);
    }

    /// <summary>
    /// Builds the level end: a 6-wide filler at the old ground, a 50-wide strip 8 higher holding
    /// the finish building, then a 100-wide water basin closed on the right by an 8-wide wall with
    /// a ledge above the water near it. Example at cursor (1000, 50): strip 1006 to 1056 at 58,
    /// building at (1031, 60), basin 1056 to 1156, wall cells 578 to 581 up to row 49.
    /// </summary>
    void MakeFinishBuilding()
    {
        Vector2Int bossBottomLeftCorner = zoneEndingSpot + new Vector2Int(6, 8);

        int height = bossBottomLeftCorner.y;

        // Length of the basin past the strip.
        int roomLength = 100;

        // Fill in map with sand

        for (int x = zoneEndingSpot.x / sandTileSize; x < bossBottomLeftCorner.x / sandTileSize; x++)
        {
            // Filler at the old height, cells 500 to 502 in the example.
            for (int y = (zoneEndingSpot.y - sandHeight) / sandTileSize; y <= zoneEndingSpot.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // The cursor x moves to the strip's end; the basin is measured from there.
        zoneEndingSpot.x = bossBottomLeftCorner.x + bossDoorZoneWidth;

        for (int x = bossBottomLeftCorner.x / sandTileSize; x < zoneEndingSpot.x / sandTileSize; x++)
        {
            for (int y = (bossBottomLeftCorner.y - sandHeight) / sandTileSize; y <= bossBottomLeftCorner.y / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Ledge over the last 10 units of the basin, 34 to 40 above the strip: cells 573 to 577,
        // rows 46 to 49 in the example.
        for (int x = (zoneEndingSpot.x + roomLength - 10) / sandTileSize; x < (zoneEndingSpot.x + roomLength) / sandTileSize; x++)
        {
            for (int y = (bossBottomLeftCorner.y + 34) / sandTileSize; y <= (bossBottomLeftCorner.y + 40) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Wall 8 wide from the strip's bottom up to 40 above it.
        for (int x = (zoneEndingSpot.x + roomLength) / sandTileSize; x < (zoneEndingSpot.x + roomLength + 8) / sandTileSize; x++)
        {
            for (int y = (bossBottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bossBottomLeftCorner.y + 40) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }
        
        // Basin floor filler across the 100 units, rows 4 to 7 in the example.
        for(int x = zoneEndingSpot.x / sandTileSize; x < (zoneEndingSpot.x + roomLength) / sandTileSize; x++)
        {
            for(int y = (bossBottomLeftCorner.y - sandHeight) / sandTileSize; y <= (bossBottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / sandTileSize; y++)
            {
                parents.m_sandMapParent.SetTile(new Vector3Int(x, y, 0), tiles.sand);
            }
        }

        // Basin water up to the row below the strip height, rows 7 to 28 in the example.
        for (int x = zoneEndingSpot.x / waterTileSize; x < (zoneEndingSpot.x + roomLength) / waterTileSize; x++)
        {
            for (int y = (bossBottomLeftCorner.y - sandHeight + proceduralSandFillerHeight) / waterTileSize; y < bossBottomLeftCorner.y / waterTileSize; y++)
            {
                parents.water2x2Parent.SetTile(new Vector3Int(x, y, 0), tiles.water);
            }
        }

        // Finish building at the strip centre, two above it.
        GameObject finishBuilding = Instantiate(buildings.finishBuilding, new Vector3(bossBottomLeftCorner.x + bossDoorZoneWidth / 2, bossBottomLeftCorner.y + 2, 0), transform.rotation);

        SpawnCactus(bossBottomLeftCorner.x + 30, bossBottomLeftCorner.y + 2);
    }

    /// <summary>
    /// Places one of the five cactus tiles, chosen uniformly, at (zoneEndingSpot.x - 3 + x,
    /// zoneEndingSpot.y + 2 + y) in raw coordinates, so callers must move the cursor first if the
    /// cactus belongs to the end of what they just built.
    /// </summary>
    void SpawnEndCactus(int x, int y)
    {
        int cactusIndex = Random.Range(0, 5);
        int offset = 3;
        if (cactusIndex == 0)
        {
            parents.cactusParent.SetTile(new Vector3Int(zoneEndingSpot.x - offset + x, zoneEndingSpot.y + 2 + y, 0), cactus.cactus1);
        }
        if (cactusIndex == 1)
        {
            parents.cactusParent.SetTile(new Vector3Int(zoneEndingSpot.x - offset + x, zoneEndingSpot.y + 2 + y, 0), cactus.cactus2);
        }
        if (cactusIndex == 2)
        {
            parents.cactusParent.SetTile(new Vector3Int(zoneEndingSpot.x - offset + x, zoneEndingSpot.y + 2 + y, 0), cactus.cactus3);
        }
        if (cactusIndex == 3)
        {
            parents.cactusParent.SetTile(new Vector3Int(zoneEndingSpot.x - offset + x, zoneEndingSpot.y + 2 + y, 0), cactus.cactus4);
        }
        if (cactusIndex == 4)
        {
            parents.cactusParent.SetTile(new Vector3Int(zoneEndingSpot.x - offset + x, zoneEndingSpot.y + 2 + y, 0), cactus.cactus5);
        }
    }

    /// <summary>
    /// Places one of the five cactus tiles, chosen uniformly, at raw cell (x, y) on the cactus
    /// tilemap.
    /// </summary>
    void SpawnCactus(int x, int y)
    {
        int cactusIndex = Random.Range(0, 5);
        if (cactusIndex == 0)
        {
            parents.cactusParent.SetTile(new Vector3Int(x, y, 0), cactus.cactus1);
        }
        if (cactusIndex == 1)
        {
            parents.cactusParent.SetTile(new Vector3Int(x, y, 0), cactus.cactus2);
        }
        if (cactusIndex == 2)
        {
            parents.cactusParent.SetTile(new Vector3Int(x, y, 0), cactus.cactus3);
        }
        if (cactusIndex == 3)
        {
            parents.cactusParent.SetTile(new Vector3Int(x, y, 0), cactus.cactus4);
        }
        if (cactusIndex == 4)
        {
            parents.cactusParent.SetTile(new Vector3Int(x, y, 0), cactus.cactus5);
        }
    }

    /// <summary>
    /// Instantiates a weapon (1), stat (2) or boss (3) chest 2 left of and 50 above zoneEndingSpot;
    /// any other value places nothing.
    /// </summary>
    void SpawnChest(int i)
    {
        if (i == 1)
        {
            GameObject weaponChest = Instantiate(chest.weaponChest, new Vector3(zoneEndingSpot.x - 2, zoneEndingSpot.y + 50, 0), transform.rotation);
        }
        if (i == 2)
        {
            GameObject statChest = Instantiate(chest.statChest, new Vector3(zoneEndingSpot.x - 2, zoneEndingSpot.y + 50, 0), transform.rotation);
        }
        if (i == 3)
        {
            GameObject bossChest = Instantiate(chest.bossChest, new Vector3(zoneEndingSpot.x - 2, zoneEndingSpot.y + 50, 0), transform.rotation);
        }
    }

    /// <summary>
    /// Same chest choice as SpawnChest, at a given (x, y).
    /// </summary>
    void SpawnChestAt(int i, int x, int y)
    {
        if (i == 1)
        {
            GameObject weaponChest = Instantiate(chest.weaponChest, new Vector3(x, y, 0), transform.rotation);
        }
        if (i == 2)
        {
            GameObject statChest = Instantiate(chest.statChest, new Vector3(x, y, 0), transform.rotation);
        }
        if (i == 3)
        {
            GameObject bossChest = Instantiate(chest.bossChest, new Vector3(x, y, 0), transform.rotation);
        }
    }

    /// <summary>
    /// Inspector-assigned target tilemaps. Sand, water, wall and roof maps are written with
    /// coordinates divided by their tile size; the one-way platform, railing, building background
    /// and cactus maps with raw coordinates.
    /// </summary>
    [System.Serializable]
    public class Parents
    {
        public Tilemap m_sandMapParent;
        public Tilemap buildingBackParent;
        public Tilemap oneWayPlatParent;
        public Tilemap railingParent;
        public Tilemap oneWayPlatBackParent;
        public Tilemap railingBackParent;
        public Tilemap oneWayPlatFarBackParent;
        public Tilemap railingFarBackParent;
        public Tilemap roofParent;
        public Tilemap wallParent;
        public Tilemap buildingForeground;
        public Tilemap crateParent;
        public Tilemap furniture;
        public Tilemap stairColliderParent;
        public Tilemap water2x2Parent;
        public Tilemap cactusParent;
    }

    /// <summary>
    /// Inspector-assigned tiles; sand, townWall, oneWayPlat, roofMid, wall, railing and water are
    /// the ones written here.
    /// </summary>
    [System.Serializable]
    public class Tiles
    {
        public TileBase sand;
        public TileBase townWall;
        public TileBase oneWayPlat;
        public TileBase roofMid;
        public TileBase wall;
        public TileBase railing;
        public TileBase supBeamL;
        public TileBase supBeamR;
        public TileBase tableSet;
        public TileBase barCounter;
        public TileBase stairs;
        public TileBase stairCollider;
        public TileBase water;
    }

    /// <summary>
    /// Five interchangeable cactus tiles picked uniformly by the cactus helpers.
    /// </summary>
    [System.Serializable]
    public class Cactus
    {
        public TileBase cactus1;
        public TileBase cactus2;
        public TileBase cactus3;
        public TileBase cactus4;
        public TileBase cactus5;
    }

    [System.Serializable]
    public class LiveEnemy
    {
        [Header("Type 1")]
        public GameObject diagonalMovingDamager;
    }

    /// <summary>
    /// Spawner prefabs grouped by tier; rifler and artillery fill type-1 zones, big shotgunner,
    /// sasquatch and jiangShi type-2, and billy type-3.
    /// </summary>
    [System.Serializable]
    public class EnemyTile
    {
        [Header("Type 1")]
        public GameObject artillerySpawner;
        public GameObject brawlerSpawner;
        public GameObject flailerSpawner;
        public GameObject kickerSpawner;
        public GameObject lanternDynamiterSpawner;
        public GameObject riflerSpawner;
        [Header("Type 2")]
        public GameObject barLadySpawner;
        public GameObject bigShotgunnerSpawner;
        public GameObject flyingMonkSpawner;
        public GameObject jiangShiSpawner;
        public GameObject sasquatchSpawner;
        [Header("Type 3")]
        public GameObject billySpawner;
    }

    [System.Serializable]
    public class Buildings
    {
        public GameObject investmentBuilding5;
        public GameObject bloodDriveBuilding;
        public GameObject finishBuilding;
        public GameObject BossDoorBilly;
    }

    [System.Serializable]
    public class Allies
    {
        public GameObject ghost;
        public GameObject beeHive;
    }

    /// <summary>
    /// Chest prefabs chosen by number in SpawnChest and SpawnChestAt: 1 weapon, 2 stat, 3 boss.
    /// </summary>
    [System.Serializable]
    public class Chest
    {
        public GameObject bossChest;
        public GameObject statChest;
        public GameObject weaponChest;
    }

    /// <summary>
    /// Physics block prefabs; the zone builders instantiate hangingBlock6x6.
    /// </summary>
    [System.Serializable]
    public class PhysicsBlocks
    {
        public GameObject hangingBlock6x6;
        public GameObject hangingBlock8x20;
    }

    //Location setups
    [System.Serializable]
    public class BigHouse
    {
        public int bigHouseSectionWidth;
        public int distAfterBigHouse;
    }

    [System.Serializable]
    public class House
    {
        public int minHouseWidth = 40;
        public int maxHouseWidth = 80;
        public int maxHouseGap = 20;
        public int barTableLikelyhood = 2;

        public int lanternDynamiterLikelyhood = 30;
    }

    [System.Serializable]
    public class CliffBattle
    {
        public int bridgeWidth = 60;
        public int bridgeGap = 20;
        public int smallBridgeWidth = 9;
    }

    [System.Serializable]
    public class GapBattle
    {
        public int minSandStageWidth = 8;
        public int maxSandStageWidth = 12;
        public int minSandStageGap = 5;
        public int maxSandStageGap = 9;
        public int gapWaterHeightDrop = 10;

    }

    [System.Serializable]
    public class WaterGapStairs
    {
        public int maxClimbDrop = 8;
        public int leftFloor = 8;
    }

    /// <summary>
    /// Zone counts for one level: per pass of the main loop, how many type-1, type-2, type-3 and
    /// platforming zones GenerateProceduralMap builds, in that order.
    /// </summary>
    [System.Serializable]
    public class LevelLayout
    {
        public int tier1Count;
        public int tier2Count;
        public int tier3Count;
        public int platformingCount;
    }
}
