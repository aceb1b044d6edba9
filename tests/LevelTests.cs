/*
 * Tests that assemble small scenes by hand and check how levels get built and how they end. They
 * cover the Ghost Town generator, the qi-budget LevelGenerator, the fixed-tier level makers,
 * zones, cameras and the level exits. Helpers make prefabs, triggers, cameras and loaders, and
 * often fill a generator's fields by reflection so that every list starts empty and every count
 * starts at zero except the ones a test passes. Each test hands its components to Live, steps or
 * runs the Driver, and then asserts on the x positions of clones found by name or tag. The
 * networked tests build a server copy from a template, shut the server down, build a client copy
 * with a different Random seed, and copy the sync fields across with Sync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

// The levels: the generators, zones and cameras, and the level exits.
public class LevelTests : TestScene
{
    // ---- scene pieces ----

    // A prefab with children at the given x (its "EndSpot" and such).
    static GameObject Prefab(string name, params (string child, float x)[] children)
    {
        GameObject p = Driver.Prefab(name);
        // Children are added in the order given, each placed at its x; positions the tests assert
        // are often a clone's x plus one of these child offsets.
        foreach (var (child, x) in children) Scenes.Child(p, child, x);
        return p;
    }

    /// <summary>
    /// Clones made from the prefab carry its tag, which is how Xs and FindGameObjectsWithTag later
    /// count them.
    /// </summary>
    static GameObject Tagged(string name, string tag) { GameObject p = Prefab(name); p.tag = tag; return p; }

    // An enemy prefab laid out as Scenes.Enemy lays one out.
    static GameObject EnemyPrefab()
    {
        GameObject enemy = Scenes.Enemy(0, 0).gameObject;
        // worldPositionStays is false, so the enemy keeps the local position Scenes.Enemy gave it
        // once it sits under the Enemies root.
        enemy.transform.SetParent(Driver.Prefab("Enemies").transform, false);
        enemy.SetActive(true);
        return enemy;
    }

    /// <summary>
    /// 1000 damage through DmgEnemy; the tests that use this expect the enemy to be gone after half
    /// a second of running.
    /// </summary>
    static void Kill(GameObject enemy) { enemy.GetComponent<Enemy>().DmgEnemy(1000); }

    /// <summary>
    /// Matches on the name suffix "_" plus the sound name; First throws InvalidOperationException
    /// if no AudioSource under the AudioManager ends that way.
    /// </summary>
    static AudioSource Sound(string name) { return AudioManager.instance.GetComponentsInChildren<AudioSource>().First(s => s.name.EndsWith("_" + name)); }

    static AudioManager Audio(params string[] names)
    {
        var audio = Obj("AudioManager").AddComponent<AudioManager>();
        // Only the entry named exactly "Music" gets isMusic set; every other name becomes a plain
        // sound.
        audio.sounds = names.Select(n => new Sound { name = n, isMusic = n == "Music" }).ToArray();
        return Live(audio);
    }

    // The UIOverlay (with a progress bar and the GameOver screen), the GameMaster with its SceneLoader, and shop cards.
    static void Level(int level = 1)
    {
        GameObject ui = Scenes.UIOverlay();
        // The progress bar starts inactive so the Ghost Town test can show that the generator
        // turns it on.
        Scenes.Child(ui, "ProgressBar").SetActive(false);
        GameObject gameOver = Scenes.Child(ui, "GameOver");
        // GameOver starts inactive; GameObject.Find only returns active objects, so finding it
        // later proves something showed it.
        gameOver.SetActive(false);
        Scenes.Add<GameOverUI>(gameOver).returnLobbyCounterText = Scenes.Add<Text>(Scenes.Child(gameOver, "Counter"));
        Scenes.Text(gameOver, "GameOverText");
        var loader = Obj("_GM").AddComponent<SceneLoader>();
        (loader.loadingScreen, loader.objectsToDestroy) = (ui.transform.Find("LoadingScreen").gameObject, new GameObject[0]);
        // GameMaster sits on the same _GM object as the SceneLoader, with the level number the
        // tests put in the "Level N" text.
        loader.gameObject.AddComponent<GameMaster>().level = level;
        Live(loader);
        // Shops need the card database, so every level scene built here gets one.
        Cards();
    }

    static void Cards()
    {
        var cards = Obj("PickupDatabase").AddComponent<PickupDatabase>();
        // One weapon card and one stat card, both tagged Card, so Xs("Card", name) can tell which
        // kind a shop put out.
        cards.WeaponDatabase = new List<GameObject> { Tagged("WeaponCard", "Card") };
        cards.StatDatabase = new List<GameObject> { Tagged("StatCard", "Card") };
        // The upgrade list is empty but not null.
        cards.WeaponUpgradeDatabase = new List<GameObject>();
        Live(cards);
    }

    static GameObject ShopPrefab()
    {
        // With CardSpot at 5 as the only pickup spot, a shop placed at x shows its card at x + 5,
        // e.g. 175 for the shop at 170 and 35 for the shop at 30.
        GameObject shop = Prefab("Shop", ("EndSpot", 10), ("SpawnSpot", 2), ("CardSpot", 5));
        Scenes.Add<ShopZone>(shop).pickupSpots = new[] { shop.transform.Find("CardSpot") };
        shop.tag = "Shop";
        return shop;
    }

    static T Camera<T>(float x = 0, float y = 0) where T : Component
    {
        T script = Obj("Camera", x, y).AddComponent<T>();
        // camAnim is set by reflection to an Animator on the camera itself; the screen-shake test
        // reads its bools through GetComponent<Animator>.
        Scenes.Set(script, "camAnim", script.gameObject.AddComponent<Animator>());
        return script;
    }

    static GameObject Trigger(string name, float x, float y, float size = 1)
    {
        GameObject go = Obj(name, x, y);
        // A square trigger box with side size, centred on (x, y); with the default size 1 it
        // reaches half a unit each way.
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    // A kinematic body tagged Player.
    static void Walker()
    {
        GameObject go = Obj("Walker");
        go.tag = "Player";
        go.AddComponent<BoxCollider2D>();
        // Kinematic, so gravity does not pull it out of the trigger it was placed in; the tutorial
        // tests use it as the Player-tagged body that enters the finish and mover triggers.
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.SetActive(true);
    }

    /// <summary>
    /// Only "(Clone)" names match, so the prefab never counts; throws NullReferenceException if no
    /// active clone exists.
    /// </summary>
    static float X(string name) { return GameObject.Find(name + "(Clone)").transform.position.x; }

    static float[] Xs(string tag, string name = null)
    {
        // A null name keeps every object with the tag. The xs are sorted ascending so the asserts
        // do not depend on the order Unity finds objects in.
        return GameObject.FindGameObjectsWithTag(tag).Where(o => name == null || o.name == name).Select(o => o.transform.position.x).OrderBy(x => x).ToArray();
    }

    // ---- Ghost Town ----

    static StageGeneratorGhostTown GhostTown(int level, int qi, params StageGeneratorGhostTown.LevelLayout[] layouts)
    {
        Level(level);
        var gen = Obj("StageGenerator").AddComponent<StageGeneratorGhostTown>();
        // Every tilemap, tile and prefab of the settings groups gets its own; the enemy spawners are tagged for counting.
        foreach (FieldInfo g in typeof(StageGeneratorGhostTown).GetFields().Where(f => f.FieldType.IsNested && !f.FieldType.IsArray))
        {
            // CreateInstance needs each group type to have a public parameterless constructor.
            object group = System.Activator.CreateInstance(g.FieldType);
            foreach (FieldInfo f in g.FieldType.GetFields())
            {
                // Each Tilemap field gets its own Tilemap on a child of the generator named after
                // the field, so tile asserts can read it through gen.parents.
                if (f.FieldType == typeof(Tilemap)) f.SetValue(group, Scenes.Add<Tilemap>(Scenes.Child(gen.gameObject, f.Name)));
                if (f.FieldType == typeof(TileBase)) f.SetValue(group, ScriptableObject.CreateInstance<Tile>());
                // Fields whose names end in "Spawner" get a Spawner-tagged prefab, so
                // Xs("Spawner") counts the spawners the generator places; all other GameObject
                // fields get untagged prefabs.
                if (f.FieldType == typeof(GameObject)) f.SetValue(group, f.Name.EndsWith("Spawner") ? Tagged(f.Name, "Spawner") : Prefab(f.Name));
                // Runs after the line above has stored the prefab, so the cast reads that prefab
                // and gives it an EnemySpawner.
                if (f.Name.EndsWith("Spawner")) ((GameObject)f.GetValue(group)).AddComponent<EnemySpawner>();
            }
            g.SetValue(gen, group);
        }
        (gen.player1Prefab, gen.levelLayout, gen.totalQi, gen.spawnEnemies) = (Prefab("Player1"), layouts, qi, true);
        return gen;
    }

    static StageGeneratorGhostTown.LevelLayout Layout(int tier1, int tier2 = 0, int tier3 = 0)
    {
        // platformingCount is always 1 here; only the three tier counts vary.
        return new StageGeneratorGhostTown.LevelLayout { tier1Count = tier1, tier2Count = tier2, tier3Count = tier3, platformingCount = 1 };
    }

    [Fact]
    public void GhostTownBuildsTheLevelsLayoutUntilItsQiIsSpent()
    {
        // A fixed seed makes the layout repeatable, so exact tile coordinates and the player spawn
        // can be asserted.
        Random.InitState(2);
        StageGeneratorGhostTown gen = Live(GhostTown(2, 6, Layout(0), Layout(2, 1, 1)));
        Driver.Step();

        Assert.Empty(Driver.Errors);
        Assert.Equal("Level 2", GameObject.Find("Level").GetComponent<Text>().text);
        Assert.True(GameObject.Find("ProgressBar").activeSelf);
        Assert.Equal(new Vector3(36, 54, 0), GameObject.Find("Player1(Clone)").transform.position);
        Assert.True(gen.parents.m_sandMapParent.HasTile(new Vector3Int(15, 25, 0)) && gen.parents.cactusParent.HasTile(new Vector3Int(95, 52, 0)));
        Assert.NotNull(GameObject.Find("bloodDriveBuilding(Clone)"));
        Assert.NotNull(GameObject.Find("hangingBlock6x6(Clone)"));
        // The budget of 6 ends at 0 and six spawner clones stand in the level.
        Assert.Equal((0, 6), (gen.totalQi, Xs("Spawner").Length));
        EnemySpawner sasquatch = GameObject.Find("sasquatchSpawner(Clone)").GetComponent<EnemySpawner>();
        Assert.True(sasquatch.leftPatrolX.x < sasquatch.rightPatrolX.x);
        Assert.Equal(2, GameObject.Find("billySpawner(Clone)").GetComponent<EnemySpawner>().dynamiteSpots.Count);
        Assert.NotNull(GameObject.Find("finishBuilding(Clone)"));
    }

    [Fact]
    public void EnemySpawnerPlacesItsEnemyWithItsBounds()
    {
        var air = Prefab("Flyer").AddComponent<AirEnemyAi>();
        (air.rb, air.m_Anim, air.moveSpeed, air.moveRight) = (air.gameObject.AddComponent<Rigidbody2D>(), air.gameObject.AddComponent<Animator>(), 5, true);
        // Gravity is off so the flyer stays at its spawn height while the spawner runs.
        air.rb.gravityScale = 0;
        var spawner = Obj("FlyerSpawner", 10, 5).AddComponent<EnemySpawner>();
        (spawner.enemyPrefab, spawner.yOffset, spawner.steadyHeight) = (air.gameObject, 1, true);
        (spawner.leftPatrolX, spawner.rightPatrolX) = (new Vector2(8, 6), new Vector2(12, 6));
        // Spawner at (10, 5) with yOffset 1: the enemy appears at x 10, y 5 + 1 = 6, which the
        // next assert checks.
        Live(spawner).SpawnEnemy();

        AirEnemyAi enemy = GameObject.Find("Flyer(Clone)").GetComponent<AirEnemyAi>();
        Assert.Equal(new Vector3(10, 6, 0), enemy.transform.position);
        Driver.Run(0.6f);
        // After 0.6 s the spawner object has been destroyed (Unity's == null), and the flyer has
        // turned back before x 12, the right bound.
        Assert.True(spawner == null && !enemy.moveRight && enemy.transform.position.x < 12);

        spawner = Live(Obj("SasquatchSpawner").AddComponent<EnemySpawner>());
        (spawner.enemyPrefab, spawner.leftPatrolX, spawner.rightPatrolX) = (Prefab("Sasquatch"), new Vector2(3, 0), new Vector2(9, 0));
        spawner.enemyPrefab.AddComponent<SasquatchWithCannonAi>();
        spawner.SpawnEnemy();
        var sasquatch = GameObject.Find("Sasquatch(Clone)").GetComponent<SasquatchWithCannonAi>();
        // The leap bounds take the x of the two patrol points: 3 from (3, 0) and 9 from (9, 0).
        Assert.Equal((3f, 9f), (sasquatch.leapBoundL, sasquatch.leapBoundR));
    }

    // ---- Qi-budget levels ----

    static GameObject Zone(string name, int enemyCount = 1, int spots = 1)
    {
        GameObject zone = Tagged(name, "Zone");
        // The ZoneControl sits on a ZoneEnabler child, not on the zone root.
        var control = Scenes.Add<ZoneControl>(Scenes.Child(zone, "ZoneEnabler"));
        control.endingPoint = Scenes.Child(zone, "End", 10).transform;
        // Spawn points sit at x 2, 3, 4…, one per spot, so a one-spot zone at x puts its bandit at
        // x + 2.
        control.spawnPoints = Enumerable.Range(0, spots).Select(i => Scenes.Child(zone, "Spot" + i, 2 + i).transform).ToList();
        (control.spawnOnStart, control.tier, control.enemyCount) = (true, 1, enemyCount);
        return zone;
    }

    // Level1 with the level's LevelMaster and an EnemyDatabase of bandits on the GameMaster.
    static GameObject Qi(int qiPerZone, int tier = 0)
    {
        GameObject player = StartLevel1();
        GameMaster.gm.qiPerZone = qiPerZone;
        // Two tiers, and only the one at index tier gets the Bandit enemy; the other keeps a null
        // enemy array.
        var tiers = new[] { new EnemyDatabase.Tier(), new EnemyDatabase.Tier() };
        tiers[tier].enemy = new[] { Tagged("Bandit", "Bandit") };
        GameMaster.gm.gameObject.AddComponent<EnemyDatabase>().level = tiers;
        // The LevelMaster is what the asserts read qiLeft from.
        Live(Obj("LevelMaster").AddComponent<LevelMaster>());
        return player;
    }

    static GameObject Ending(string name)
    {
        // The shaman spot is 4 along, so an ending at 50 puts the shaman at (54, 0, 0).
        GameObject ending = Prefab(name, ("EndingPoint", 10), ("ShamanSpot", 4));
        var zone = Scenes.Add<EndingZone>(ending);
        (zone.shamanPrefab, zone.shamanSpawnPoint) = (Prefab("Shaman"), ending.transform.Find("ShamanSpot"));
        return ending;
    }

    // Every zone list of the generator empty but the first tier 0 one.
    static LevelGenerator Generator(params GameObject[] zones)
    {
        var gen = Obj("LevelGenerator").AddComponent<LevelGenerator>();
        // Each nested-type field is a zone group. Every field of the group is set to an empty
        // GameObject[], which only works while all of them are of that type.
        foreach (FieldInfo f in typeof(LevelGenerator).GetFields().Where(f => f.FieldType.IsNested))
        {
            object tier = System.Activator.CreateInstance(f.FieldType);
            foreach (FieldInfo list in f.FieldType.GetFields()) list.SetValue(tier, new GameObject[0]);
            f.SetValue(gen, tier);
        }
        (gen.tier0.uJump, gen.tier0Quantity) = (zones, zones.Length);
        gen.firstZone = Scenes.Child(gen.gameObject, "FirstZone").transform;
        (gen.endingZones, gen.endingZoneLv1) = (new[] { Ending("Ending") }, Ending("EndingLv1"));
        return gen;
    }

    [Fact]
    public void LevelGeneratorLaysZonesUntilTheQiIsSpent()
    {
        GameObject player = Qi(3);
        GameMaster.gm.level = 2;
        // The player is moved away and its health set to 1, so the position and full-health
        // asserts show that the generator reset both.
        player.transform.position = new Vector3(20, 5, 0);
        var stats = player.GetComponent<PlayerStats>();
        stats.curHealth = 1;
        Live(Generator(Zone("ZoneA"), Zone("ZoneB"), Zone("ZoneC"), Zone("ZoneD")));
        Driver.Step();

        Assert.Empty(Driver.Errors);
        Assert.Equal("Level 2", GameObject.Find("Level").GetComponent<Text>().text);
        // With qiPerZone 3, three zones are laid 30 apart from 20 (20, 50, 80), and the ending
        // comes 30 after the last, at 110.
        Assert.Equal(new[] { 20f, 50f, 80f }, Xs("Zone"));
        // Each bandit stands at its zone's first spawn point, 2 past the zone.
        Assert.Equal(new[] { 22f, 52f, 82f }, Xs("Bandit"));
        Assert.Equal((110f, 0), (X("Ending"), LevelMaster.instance.qiLeft));
        Assert.Equal(new Vector3(0, 1.5f, 0), player.transform.position);
        Assert.Equal(stats.maxHealth, stats.curHealth);
        Assert.False(GameObject.Find("UIOverlay").transform.Find("LoadingScreen").gameObject.activeSelf);
    }

    [Fact]
    public void LevelOneHasItsOwnEndingZoneAndTheShamanAndEnemiesShareTheQi()
    {
        Qi(2);
        // Both zones offer 5 enemies on 5 spots, more than the qi of 2 can pay for.
        LevelGenerator gen = Generator(Zone("ZoneA", 5, 5), Zone("ZoneB", 5, 5));
        gen.chanceForShaman = 100;
        Live(gen);
        Driver.Steps(2);

        Assert.Empty(Driver.Errors);
        // One zone and one bandit, with the shaman (chance 100) taking the rest, so qiLeft ends at
        // 0.
        Assert.Equal((1, 1, 0), (Xs("Zone").Length, Xs("Bandit").Length, LevelMaster.instance.qiLeft));
        // GameMaster.gm.level is not changed here, unlike the level 2 tests, so the level-one
        // ending at 50 is used and the normal ending is never made.
        Assert.Null(GameObject.Find("Ending(Clone)"));
        Assert.Equal(50, X("EndingLv1"));
        Assert.Equal(new Vector3(54, 0, 0), GameObject.Find("Shaman(Clone)").transform.position);
    }

    // What Mirror gives a client's copy of a networked object: its [SyncVar] fields and sync lists.
    static void Sync(Component server, Component client)
    {
        // Reads public and private instance fields alike, since SyncVar fields need not be public.
        foreach (FieldInfo f in server.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if (f.IsDefined(typeof(SyncVarAttribute)) || f.FieldType.Namespace == "Mirror") f.SetValue(client, f.GetValue(server));
    }

    [Fact]
    public void LevelGeneratorStopsWhenItsZonesRunOutAndAClientBuildsTheServersLevel()
    {
        Qi(5);
        GameMaster.gm.level = 2;
        LevelGenerator template = Generator(Zone("ZoneA"));
        template.endingZones = new[] { Ending("Ending1"), Ending("Ending2") };
        // Tagging both endings Finish lets the client check count whichever ending each side
        // built.
        foreach (GameObject ending in template.endingZones) ending.tag = "Finish";
        Random.InitState(1);
        LevelGenerator server = Live(Object.Instantiate(template));
        // The step runs under a 5-second wait, so a generator that keeps looking for zones after
        // its single zone is used fails the assert instead of hanging the run.
        Assert.True(Task.Run(() => Driver.Step()).Wait(5000));
        // With qiPerZone 5, only the single zone is laid, leaving qiLeft at 4.
        Assert.Equal((1, 4), (Xs("Zone").Length, LevelMaster.instance.qiLeft));

        // With the server shut down, the next copy starts as a client.
        NetworkServer.Shutdown();
        Driver.Step();
        // A different seed means the client can only match the server through the synced fields.
        Random.InitState(2);
        LevelGenerator client = Object.Instantiate(template);
        Sync(server, client);
        Live(client);
        Driver.Step();
        // Two zones at 20, the server's and the client's, laid at the same spot.
        Assert.Equal(new[] { 20f, 20f }, Xs("Zone"));
        string[] endings = GameObject.FindGameObjectsWithTag("Finish").Select(e => e.name).ToArray();
        // Both ending clones share one name, so the client picked the same ending as the server.
        Assert.True(endings.Length == 2 && endings[0] == endings[1]);
    }

    [Fact]
    public void EnemySpawnerControllerFillsDistinctSpotsAndGoes()
    {
        // qiPerZone 0, with the bandit in tier index 1, the index the controller's level 1 below
        // reads.
        Qi(0, 1);
        var controller = Obj("EnemySpawnerController").AddComponent<EnemySpawnerController>();
        controller.level = 1;
        // Two spots at x 0 and 5.
        controller.spawnSpots = Enumerable.Range(0, 2).Select(i => Scenes.Child(controller.gameObject, "Spot" + i, i * 5).transform).ToList();
        Live(controller);
        Driver.Step();

        Assert.Empty(Driver.Errors);
        // One enemy for each of the two spots, each spot used once, and the controller destroys
        // itself afterwards.
        Assert.Equal(2, controller.enemiesToSpawn);
        Assert.Equal(new[] { 0f, 5f }, Xs("Bandit"));
        Assert.True(controller == null);
    }

    [Fact]
    public void LevelGeneratorTriggerOnAClientRemovesTheRoomPlayers()
    {
        // The room player and lobby manager need the MultiplayerRoom scene loaded first.
        SceneManager.LoadScene("MultiplayerRoom");
        Driver.Step();
        var room = Obj("RoomPlayer").AddComponent<NetworkRoomPlayerLobby>();
        room.startGameButton = Scenes.Add<Button>(Scenes.Child(room.gameObject, "Start"));
        Live(room);
        Driver.Step();
        // The room player has registered itself with the lobby.
        Assert.Single(NetworkManagerLobby.instance.RoomPlayers);

        Live(Obj("LevelGeneratorTrigger").AddComponent<LevelGeneratorTrigger>());
        Driver.Step();
        Assert.True(room == null && NetworkManagerLobby.instance.RoomPlayers.Count == 0 && GameObject.FindGameObjectWithTag("Player") == null);
        Assert.Empty(Driver.Errors);
    }

    // ---- Fixed-tier levels ----

    // Notes whether the loading screen was up when the level maker made the zone.
    class LoadingProbe : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it records the loading screen's state at the moment the zone clone is
        /// made.
        /// </summary>
        public bool loadingOn;
        void Awake() { loadingOn = SceneLoader.instance.loadingScreen.activeSelf; }
    }

    /// <summary>
    /// Every zone prefab ends 10 along at its EndSpot.
    /// </summary>
    static List<GameObject> Zones(params string[] names) { return names.Select(n => Prefab(n, ("EndSpot", 10))).ToList(); }

    // A level maker with every zone list empty and every count 0 but those given; zones 20 apart.
    static T Maker<T>(params (string field, object value)[] fields) where T : Component
    {
        T maker = Obj("LevelMaker").AddComponent<T>();
        // Only non-public instance fields are touched; List<GameObject> fields become empty lists
        // and int fields ending in "Count" become 0.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (f.FieldType == typeof(List<GameObject>)) f.SetValue(maker, new List<GameObject>());
            if (f.FieldType == typeof(int) && f.Name.EndsWith("Count")) f.SetValue(maker, 0);
        }
        // Every maker gets the shared shop prefab and a 20-unit increment per zone.
        Scenes.Set(maker, "shopZone", ShopPrefab());
        Scenes.Set(maker, "incrementPerZone", 20);
        // LevelMaker is not given a startingPoint; the other makers get a Start child.
        if (typeof(T) != typeof(LevelMaker)) Scenes.Set(maker, "startingPoint", Scenes.Child(maker.gameObject, "Start").transform);
        // Pairs given by the test run last, so they override the defaults set above.
        foreach (var (field, value) in fields) Scenes.Set(maker, field, value);
        return maker;
    }

    static (string, object)[] Tiers(int tier1Count, params string[] tier1)
    {
        // One zone each in the three tier0 lists, tier2, tier3 and boss, and tier1Count zones
        // picked from the tier1 names.
        return new (string, object)[] { ("tier0First", Zones("A")), ("tier0Second", Zones("B")), ("tier0Third", Zones("C")),
            ("tier1", Zones(tier1)), ("tier2", Zones("E")), ("tier3", Zones("F")), ("boss", Zones("Boss")), ("tier0FirstCount", 1),
            ("tier0SecondCount", 1), ("tier0ThirdCount", 1), ("tier1Count", tier1Count), ("tier2Count", 1), ("tier3Count", 1) };
    }

    [Fact]
    public void ProceduralLevelMakerLaysTiersShopsAndBossEndToEnd()
    {
        Level();
        Host();
        Live(Camera<AccordionCamera>());
        var tiers = Tiers(2, "D1", "D2");
        ((List<GameObject>)tiers[0].Item2)[0].AddComponent<LoadingProbe>();
        Live(Maker<ProceduralLevelMaker>(tiers));
        Driver.Steps(3);

        Assert.Empty(Driver.Errors);
        Assert.True(GameObject.Find("A(Clone)").GetComponent<LoadingProbe>().loadingOn);
        Assert.False(SceneLoader.instance.loadingScreen.activeSelf);
        // Zones come 30 apart from 20. A shop stands before E, F and the boss, which pushes them
        // to 200, 260 and 320.
        Assert.Equal(new[] { 20f, 50f, 80f, 200f, 260f, 320f }, new[] { "A", "B", "C", "E", "F", "Boss" }.Select(X));
        // The two tier1 zones may come in either order, so both xs are sorted before comparing.
        Assert.Equal(new[] { 110f, 140f }, new[] { X("D1"), X("D2") }.OrderBy(x => x));
        Assert.Equal(new[] { 170f, 230f, 290f }, Xs("Shop"));
        // The first shop puts out the weapon card 5 past itself, at 175; the later shops put out
        // stat cards at 235 and 295.
        Assert.Equal(new[] { 175f }, Xs("Card", "WeaponCard(Clone)"));
        Assert.Equal(new[] { 235f, 295f }, Xs("Card", "StatCard(Clone)"));
    }

    [Fact]
    public void LevelMakerGivesThePublicCameraEachZoneOnce()
    {
        Level();
        Host();
        PublicCamera cam = Camera<PublicCamera>();
        cam.cameraSpots = new List<Transform>();
        Live(cam);
        // xZone 100 makes the plain LevelMaker start its zones at 100.
        Live(Maker<LevelMaker>(Tiers(3, "D1", "D2", "D3").Append(("xZone", (object)100)).ToArray()));
        Driver.Steps(3);

        Assert.Empty(Driver.Errors);
        Assert.False(SceneLoader.instance.loadingScreen.activeSelf);
        string[] names = cam.cameraSpots.Select(t => t.name.Replace("(Clone)", "")).ToArray();
        Assert.Equal(new[] { "A", "B", "C" }, names.Take(3));
        Assert.Equal(new[] { "D1", "D2", "D3" }, names.Skip(3).Take(3).OrderBy(n => n));
        Assert.Equal(new[] { "Shop", "E", "Shop", "F", "Shop", "Boss" }, names.Skip(6));
        // Twelve camera spots, 20 apart from 100: 100, 120, … 320.
        Assert.Equal(Enumerable.Range(0, 12).Select(i => 100f + 20 * i), cam.cameraSpots.Select(t => t.position.x));
        // This maker puts out no cards while building.
        Assert.Empty(Xs("Card"));
    }

    // A client's level maker rolls nothing; once the server's choices reach it, it builds the server's level, boss too.
    [Theory]
    [InlineData(typeof(ProceduralLevelMaker))]
    [InlineData(typeof(A49ProceduralLevelMaker))]
    [InlineData(typeof(LevelMaker))]
    public void AClientsLevelMakerBuildsTheServersLevel(System.Type type)
    {
        Level();
        PublicCamera cam = Camera<PublicCamera>();
        cam.cameraSpots = new List<Transform>();
        Live(cam);
        // Two boss zones, so the boss the client builds has to come from the server's choice.
        var fields = Tiers(1, "D1", "D2").Append(("boss", (object)Zones("Boss1", "Boss2"))).ToArray();
        // Maker is generic, so it is called by reflection with the type from the InlineData.
        var template = (Component)typeof(LevelTests).GetMethod(nameof(Maker), BindingFlags.Static | BindingFlags.NonPublic)
            .MakeGenericMethod(type).Invoke(null, new object[] { fields });
        // Host starts after the template is built, so only the instances made from it run with a
        // server.
        Host();
        Random.InitState(1);
        Component server = Live(Object.Instantiate(template));
        Driver.Steps(3);
        // The number of camera spots the server's build added.
        int built = cam.cameraSpots.Count;

        NetworkServer.Shutdown();
        Random.InitState(3);
        Component client = Live(Object.Instantiate(template));
        Driver.Steps(3);
        // Before any sync the client builds nothing: the camera spot count is unchanged.
        Assert.Equal(built, cam.cameraSpots.Count);
        Sync(server, client);
        Driver.Step();
        string[] names = cam.cameraSpots.Select(t => t.name).ToArray();
        // After the sync the client adds the same zone names in the same order as the server.
        Assert.Equal(names.Take(built), names.Skip(built));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void Area49OnAClientLeavesTheTier3EnemyToTheServer()
    {
        Level();
        AccordionCamera cam = Live(Camera<AccordionCamera>());
        var maker = Live(Maker<A49ProceduralLevelMaker>(("tier3Enemies", new List<GameObject> { EnemyPrefab() })));
        (cam.hijackCamera, maker.lastReset, maker.nextMiniZoneSpotX) = (true, cam.transform, 1000);
        Driver.Steps(3);
        // Host is not called here, so no server is running and no Enemy-tagged object appears.
        Assert.Null(GameObject.FindGameObjectWithTag("Enemy"));
    }

    [Fact]
    public void BossSpawnerOnAClientLeavesTheBossToTheServer()
    {
        Live(Camera<PublicCamera>(10));
        // Camera at 10, spawner at 5, and no server running.
        var spawner = Obj("BossSpawner", 5).AddComponent<BossSpawner>();
        (spawner.bossPrefab, spawner.spawnSpot) = (Tagged("Boss", "Boss"), spawner.transform);
        Live(spawner);
        Driver.Steps(3);
        Assert.True(spawner != null && Xs("Boss").Length == 0);
    }

    [Theory]
    [InlineData(typeof(ProceduralLevelMaker))]
    [InlineData(typeof(A49ProceduralLevelMaker))]
    [InlineData(typeof(LevelMaker))]
    public void BossKilledShowsTheVictoryScreen(System.Type maker)
    {
        Level();
        // Music is started first, so the last assert shows that the victory stopped it.
        Audio("Music", "Victory", "GameOver").PlaySound("Music");
        Component script = Obj("LevelMaker").AddComponent(maker);
        // BossKilled is public on every maker type, so it is called by reflection on a bare
        // component.
        maker.GetMethod("BossKilled").Invoke(script, null);
        Driver.Step();

        GameObject gameOver = GameObject.Find("GameOver");
        Assert.True(gameOver.GetComponent<GameOverUI>().victory);
        Assert.Equal("Victory!!", gameOver.transform.Find("GameOverText").GetComponent<Text>().text);
        Assert.True(Sound("Victory").isPlaying);
        Assert.False(Sound("Music").isPlaying || Sound("GameOver").isPlaying);
    }

    [Fact]
    public void Area49GauntletOpensAShopOnceBothTier3EnemiesAreDown()
    {
        GameObject player = StartLevel1();
        SceneLoader.instance.loadingScreen = GameObject.Find("LoadingScreen");
        Cards();
        // The camera starts at (0, 5).
        AccordionCamera cam = Live(Camera<AccordionCamera>(0, 5));
        var maker = Live(Maker<A49ProceduralLevelMaker>(("miniZones", new[] { Prefab("Mini", ("EndingPoint", 10)) }),
            ("tier3Enemies", new List<GameObject> { EnemyPrefab(), EnemyPrefab() }), ("boss", Zones("Boss")),
            ("tier0First", Zones("A")), ("tier1", Zones("D1", "D2")), ("tier0FirstCount", 1), ("tier1Count", 2)));
        var hijacker = Obj("CameraHijacker").AddComponent<CameraHijacker>();
        hijacker.area49 = true;
        // The right limit is at 30 and the spawn spot at (5, 2) on the hijacker.
        hijacker.rightLimit = Scenes.Child(hijacker.gameObject, "RightLimit", 30).transform;
        hijacker.spawnSpot = Scenes.Child(hijacker.gameObject, "SpawnSpot", 5, 2).transform;
        Live(hijacker);
        // The reset point at (60, 3) is what the player's lastLandPosition is expected to become.
        Live(Obj("ResetPoint", 60, 3).AddComponent<ResetPoint>()).area49 = true;

        Driver.Run(1f);
        Assert.False(SceneLoader.instance.loadingScreen.activeSelf);
        Assert.Equal(new[] { 20f, 50f, 80f }, new[] { X("A"), X("D1"), X("D2") }.OrderBy(x => x));
        Assert.True(cam.hijackCamera);
        // The hijacked camera settles around x 6.
        Assert.InRange(cam.transform.position.x, 5.5f, 6.5f);
        Assert.Equal(50, X("Mini"));
        Assert.Equal(new Vector2(60, 3), player.GetComponent<PlatformerCharacter2D>().lastLandPosition);
        // The maker checks one enemy at a time; after the first dies, enemyToCheck moves on to the
        // second.
        Enemy first = maker.enemyToCheck;
        Kill(first.gameObject);
        Driver.Run(0.5f);
        Assert.True(first == null);
        // No shop until both tier3 enemies are dead.
        Assert.Null(GameObject.Find("Shop(Clone)"));
        Kill(maker.enemyToCheck.gameObject);
        Driver.Run(0.5f);

        Assert.False(cam.hijackCamera);
        // nextMiniZoneSpotX is cut to an int before the gap is added; the shop lands there and its
        // stat card 5 past it.
        float shopX = (int)maker.nextMiniZoneSpotX + maker.gapsBetweenMiniZones;
        Assert.Equal((shopX, shopX + 5), (X("Shop"), X("StatCard")));
        Driver.Run(1.1f);
        // The boss zone comes 30 after the shop, once 1.1 s more have run.
        Assert.Equal(shopX + 30, X("Boss"));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void AccordionBounderCullsWhatFallsFarBehind()
    {
        Live(Camera<AccordionCamera>(100));
        // Camera at 100 with distanceBehind 50: the object at 0 is 100 behind and is culled; the
        // one at 60 is 40 behind and stays.
        foreach (float x in new[] { 0f, 60f }) Live(Obj("Bounded", x).AddComponent<AccordionBounder>()).distanceBehind = 50;
        Driver.Run(0.1f);
        Assert.Equal(new[] { 60f }, Xs("Untagged", "Bounded"));
    }

    // ---- Zones and cameras ----

    static Transform Spot(float x)
    {
        GameObject zone = Obj("Zone", x);
        // SpawnSpot sits at (2, 1) from the zone, so Spot(10) yields the landing (12, 1) asserted
        // later.
        Scenes.Child(zone, "SpawnSpot", 2, 1);
        zone.SetActive(true);
        return zone.transform;
    }

    static Transform Shop(float x) { return Object.Instantiate(ShopPrefab(), new Vector3(x, 0, 0), Quaternion.identity).transform; }

    static AudioSource Source(PublicCamera cam, string field)
    {
        var source = Scenes.Child(cam.gameObject, field).AddComponent<AudioSource>();
        // The AudioSource goes on a child named after the field and is stored in the camera's
        // field of that name.
        Scenes.Set(cam, field, source);
        return source;
    }

    static ZoneMover Mover(PublicCamera cam, Vector3 at)
    {
        // A 4-unit trigger box at the given point.
        var mover = Trigger("ZoneMover", at.x, at.y, 4).AddComponent<ZoneMover>();
        Scenes.Set(mover, "publicCamera", cam);
        // The camera and its mover each hold a reference to the other.
        Scenes.Set(cam, "zoneMover", mover);
        return mover;
    }

    [Fact]
    public void ZoneMoverSendsTheCameraOnOneZoneEachTimeThePlayerReachesItAndAShopHealsWhereThePlayerStands()
    {
        GameObject player = StartLevel1();
        Cards();
        var stats = player.GetComponent<PlayerStats>();
        stats.curHealth = 1;
        PublicCamera cam = Camera<PublicCamera>(0, 5);
        (cam.cameraSpots, cam.panSpeed) = (new List<Transform> { Shop(6), Spot(12), Spot(18) }, 0.5f);
        cam.cameraSpots[0].gameObject.AddComponent<SoundsToEnable>().zapper = true;
        AudioSource zapper = Source(cam, "zapperSound");
        ZoneMover mover = Mover(cam, new Vector3(4, 1.5f, 0));
        // Parented to the camera, so the mover travels with it.
        mover.transform.SetParent(cam.transform);
        Live(mover);
        Live(cam);
        Driver.Run(0.1f);
        // Until the player reaches the mover, no zone is targeted (-1).
        Assert.Equal(-1, cam.cameraTarget);

        player.transform.position = new Vector3(4, 1.5f, 0);
        Driver.Run(0.1f);
        // Reaching the mover turns it off and sends the camera toward zone 0, a shop, so the
        // weapon card appears at 6 + 5 = 11.
        Assert.Equal((false, 0, true, 2), (mover.gameObject.activeSelf, cam.cameraTarget, cam.panning, cam.shopCount));
        Assert.Equal(11, X("WeaponCard"));
        // The shop heals the player and leaves it where it stood, at x 4.
        Assert.Equal((stats.maxHealth, 4f), (stats.curHealth, player.transform.position.x));
        Assert.True(cam.zapper && zapper.isPlaying);
        Driver.Run(1.5f);
        // After 1.5 s the camera has reached the shop's x 6, stopped panning, and turned the mover
        // back on.
        Assert.Equal((6f, false, true, 0), (cam.transform.position.x, cam.panning, mover.gameObject.activeSelf, cam.cameraTarget));

        player.transform.position = new Vector3(10, 1.5f, 0);
        Driver.Run(0.1f);
        // Touching the mover again sends the camera on to zone 1.
        Assert.Equal(1, cam.cameraTarget);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void PublicCameraStocksWeaponsThenUpgradesAndStopsAtTheEnd()
    {
        StartLevel1();
        Cards();
        PublicCamera cam = Camera<PublicCamera>();
        cam.cameraSpots = new List<Transform> { Spot(10), Shop(20), Shop(30) };
        cam.cameraSpots[2].gameObject.AddComponent<SoundsToEnable>().bubbling = true;
        AudioSource zapper = Source(cam, "zapperSound"), bubbles = Source(cam, "bubbleSound");
        Live(cam);
        Driver.Step();
        // The zapper is started by hand, so the first AllIn can be seen to stop it.
        zapper.Play();

        cam.AllIn();
        // The first AllIn moves to Spot(10) and sets the landing at its SpawnSpot, (10 + 2, 0 +
        // 1).
        Assert.Equal(new Vector2(12, 1), GameMaster.gm.allPlayerStats[0].GetComponent<PlatformerCharacter2D>().lastLandPosition);
        Assert.False(zapper.isPlaying);
        Assert.Empty(Xs("Card"));
        // The second AllIn reaches the shop at 20, which gets the weapon card at 25.
        cam.AllIn();
        Assert.Equal(25, X("WeaponCard"));
        // The third reaches the shop at 30: a stat card at 35, and the bubbling from
        // SoundsToEnable replaces the zapper.
        cam.AllIn();
        Assert.Equal(35, X("StatCard"));
        Assert.True(bubbles.isPlaying && !cam.zapper);
        // A fourth call at the last spot leaves the target at 2 and adds no card.
        cam.AllIn();
        Assert.Equal((2, 2), (cam.cameraTarget, Xs("Card").Length));
    }

    [Fact]
    public void ZoneMoverWaitsForActiveEnemiesTheTutorialOneDoesNot()
    {
        GameObject player = StartLevel1();
        PublicCamera cam = Camera<PublicCamera>();
        cam.cameraSpots = new List<Transform> { Spot(0) };
        // The mover is placed right where the player stands.
        Live(Mover(cam, player.transform.position));
        // The enemy comes from the Level1 scene; an active EnemyActivator on it holds the mover
        // back.
        var activator = GameObject.FindGameObjectWithTag("Enemy").AddComponent<EnemyActivator>();
        activator.active = true;
        Live(cam);
        Driver.Run(0.5f);
        Assert.Equal(-1, cam.cameraTarget);
        // Once the activator is marked optional, it no longer blocks the move.
        activator.optional = true;
        Driver.Run(0.1f);
        Assert.Equal(0, cam.cameraTarget);

        Driver.Reset();
        var tutorialCam = Camera<PublicCameraTutorial>();
        tutorialCam.cameraSpots = new List<Transform> { Spot(0) };
        // The tutorial mover is placed at the origin, where Walker puts the only Player-tagged
        // body.
        var tutorialMover = Trigger("ZoneMoverTutorial", 0, 0).AddComponent<ZoneMoverTutorial>();
        Scenes.Set(tutorialMover, "publicCamera", tutorialCam);
        Scenes.Set(tutorialCam, "zoneMover", tutorialMover);
        Live(tutorialCam);
        Live(tutorialMover);
        Walker();
        Driver.Run(0.1f);
        Assert.Equal(0, tutorialCam.cameraTarget);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void EnemyCheckerWakesEnemiesAndPlaysTaggedSounds()
    {
        var checker = Trigger("EnemyChecker", 0, 0, 10).AddComponent<EnemyChecker>();
        // Unity sends 2D trigger events only when one of the two colliders has a Rigidbody2D, so
        // the checker gets a kinematic one.
        checker.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        checker.soundToTag = new[] { "Water" };
        checker.sounds = new[] { Scenes.Child(checker.gameObject, "Splashing").AddComponent<AudioSource>() };
        // One counter for each entry in soundToTag.
        checker.soundSourceCount = new int[1];
        Live(checker);
        Enemy enemy = Scenes.Enemy(3, 0);
        var activator = enemy.gameObject.AddComponent<EnemyActivator>();
        Live(enemy);
        GameObject water = Ground(20, 0, 2);
        water.tag = "Water";

        // The checker's box reaches from -5 to 5, so the water is inside it only at x 4, and the
        // sound must play only then.
        foreach (float x in new[] { 20f, 4f, 20f })
        {
            water.transform.position = new Vector3(x, 0, 0);
            Driver.Run(0.1f);
            Assert.Equal(x == 4, checker.sounds[0].isPlaying);
        }
        // The enemy at x 3 is inside the box, so its activator was turned on.
        Assert.True(activator.active);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void AccordionCameraFollowsTheFrontLivingPlayer()
    {
        GameObject player = StartLevel1();
        AccordionCamera cam = Live(Camera<AccordionCamera>(0, 5));
        player.transform.position = new Vector3(10, 1.5f, 0);
        Driver.Run(4f);
        // After 4 s the camera has closed in on the player's x 10 without going past about 10.1,
        // and its y stays at 5.
        Assert.InRange(cam.transform.position.x, 9, 10.1f);
        Assert.Equal(5, cam.transform.position.y);
        Assert.Equal(new Vector2(10, player.transform.position.y), cam.lastLandPosition);

        // Once the player is marked dead, moving it no longer moves the camera.
        player.GetComponent<PlayerStats>().alive = false;
        player.transform.position = new Vector3(20, 1.5f, 0);
        float x = cam.transform.position.x;
        Driver.Run(0.5f);
        Assert.Equal(x, cam.transform.position.x);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void ScreenShakesLastTheLongestTimeAsked()
    {
        foreach (Component cam in new Component[] { Live(Camera<PublicCamera>()), Live(Camera<AccordionCamera>()) })
            foreach (string size in new[] { "Small", "Med", "Large" })
            {
                MethodInfo shake = cam.GetType().GetMethod("ScreenShake" + size);
                // A long shake of 0.5 s is asked for first, then a short one of 0.1 s.
                shake.Invoke(cam, new object[] { 0.5f });
                shake.Invoke(cam, new object[] { 0.1f });
                Driver.Run(0.3f);
                // At 0.3 s the shake is still on, so the shorter request did not cut the longer
                // one short.
                Assert.True(cam.GetComponent<Animator>().GetBool(size + "ScreenShaking"));
                Driver.Run(0.3f);
                // At 0.6 s, past the 0.5 s asked, the shake has ended.
                Assert.False(cam.GetComponent<Animator>().GetBool(size + "ScreenShaking"));
            }
        Assert.Empty(Driver.Errors);
    }

    // ---- Level exits ----

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void FinishBuildingEndsTheLevelOnceNoEnemyIsLeft(bool audio)
    {
        GameObject player = StartLevel1();
        // In the false case the AudioManager is destroyed and a step lets the destruction happen,
        // so the exit must work without audio.
        if (!audio) { Object.Destroy(AudioManager.instance.gameObject); Driver.Step(); }
        Live(Obj("EnemyCounter").AddComponent<EnemyCounter>());
        // A 2-unit trigger at (0, 1.5).
        var building = Trigger("FinishBuilding", 0, 1.5f, 2).AddComponent<FinishBuilding>();
        building.anim = building.gameObject.AddComponent<Animator>();
        Live(building);
        Driver.Run(0.1f);
        // The building pulses while the player is inside it and stops once the player is 10 units
        // away.
        Assert.True(building.anim.GetBool("Pulse"));
        player.transform.position += new Vector3(10, 0, 0);
        Driver.Run(0.1f);
        Assert.False(building.anim.GetBool("Pulse"));
        player.transform.position -= new Vector3(10, 0, 0);

        Driver.Run(0.1f);
        Driver.Press(KeyCode.E);
        Driver.Step();
        Driver.Release(KeyCode.E);
        // Pressing E with an enemy still alive shows the KillAllEnemies warning and stays in
        // Level1.
        Assert.True(GameObject.Find("UIOverlay").GetComponent<Animator>().GetBool("KillAllEnemies"));
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);

        Kill(GameObject.FindGameObjectWithTag("Enemy"));
        Driver.Run(0.5f);
        Driver.Press(KeyCode.E);
        // With the last enemy dead, pressing E loads Level2.
        Driver.Steps(2);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        Assert.Empty(Driver.Errors);
    }

    static FinishTutorial Tutorial(GameObject kept)
    {
        Live(Obj("InputManager").AddComponent<InputManager>());
        Audio("Music");
        Live(Obj("_GM").AddComponent<SceneLoader>()).objectsToDestroy = new GameObject[0];
        var finish = Trigger("FinishTutorial", 0, 0).AddComponent<FinishTutorial>();
        (finish.anim, finish.objectsToDestroy) = (finish.gameObject.AddComponent<Animator>(), new[] { kept });
        return Live(finish);
    }

    [Fact]
    public void FinishTutorialLeavesAndRestartTutorialReloads()
    {
        FinishTutorial finish = Tutorial(new GameObject("Kept"));
        Walker();
        Driver.Run(0.1f);
        Assert.True(finish.anim.GetBool("Pulse"));
        Driver.Press(KeyCode.E);
        Driver.Steps(2);
        // Leaving the tutorial loads MainMenu, and the AudioManager is gone afterwards.
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(AudioManager.instance == null);

        Driver.Reset();
        var kept = new GameObject("Kept");
        // Marked DontDestroyOnLoad, so a scene reload alone would not remove it; only the finish's
        // own clean-up can.
        Object.DontDestroyOnLoad(kept);
        finish = Tutorial(kept);
        Driver.Step();
        finish.RestartTutorial();
        Driver.Step();
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        // Restarting reloads the Tutorial scene and removes the kept object, the finish itself and
        // the AudioManager.
        Assert.True(kept == null && finish == null && AudioManager.instance == null);
        Assert.Empty(Driver.Errors);
    }
}
