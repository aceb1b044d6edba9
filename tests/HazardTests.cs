/*
 * The tests build small scenes of enemy weapons, level hazards and targeting scripts, wire their
 * fields by hand, run simulated time, then check positions, the player's health, spawned copies
 * and particle or audio state. Hazard<T> adds the script under test to a new scene object or
 * prefab and can fill a named layer-mask field through Scenes.Set. Live starts a script, and Run
 * or Driver.Step advances time. A script's fields must be set before it goes live, so every test
 * wires its fields first.
 */
using System;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;
using static WeaponTests;

// The enemies' weapons, the level's hazards and targeting.
public class HazardTests : TestScene
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with an empty Spawned.all.
    /// </summary>
    public HazardTests() { Spawned.all.Clear(); scriptsRunClean = true; }

    /// <summary>
    /// PlayerMask is bit 8, which is 256, matching the layer 8 given to the players in the
    /// targeting test.
    /// </summary>
    const int PlayerMask = 1 << 8, GroundMask = 1 << Scenes.GroundLayer;

    static int Health(GameObject player) { return player.GetComponent<PlayerStats>().curHealth; }
    /// <summary>
    /// Both vectors are unit length, so a dot product above 0.999 means t.right points within about
    /// 2.6 degrees of the target.
    /// </summary>
    static bool Facing(Transform t, Vector3 target) { return Vector3.Dot(t.right, (target - t.position).normalized) > 0.999f; }
    static bool Near(float a, float b) { return Math.Abs(a - b) < 0.01f; }

    // A hazard in the scene (or a prefab) with the layers its mask field looks for.
    static T Hazard<T>(string name, float x = 0, float y = 0, string mask = null, int layers = PlayerMask, bool prefab = false) where T : MonoBehaviour
    {
        // A prefab is marked and not placed, so x and y only apply to scene objects.
        T script = (prefab ? Mark(Driver.Prefab(name)) : Obj(name, x, y)).AddComponent<T>();
        // The mask is set only when a field name is given; otherwise the script keeps its own
        // mask.
        if (mask != null) Scenes.Set(script, mask, (LayerMask)layers);
        return script;
    }

    /// <summary>
    /// The tests that use this camera later set its panning or zapper flag to drive the scripts
    /// that watch it.
    /// </summary>
    static PublicCamera PublicCam()
    {
        var cam = Hazard<PublicCamera>("PublicCamera");
        Scenes.Set(cam, "camAnim", cam.gameObject.AddComponent<Animator>());
        return Live(cam);
    }

    // ---- enemy weapons and hazards ----

    [Fact]
    public void CannonShootsTheNearestPlayerInTheArena()
    {
        var player = StartLevel1();
        var cannon = Hazard<Cannon>("Cannon", 14, 2);
        cannon.barrelEnd = Scenes.Child(cannon.gameObject, "BarrelEnd", 1, 0).transform;
        cannon.MuzzleFlashPrefab = Effect("MuzzleFlash").transform;
        var ball = Hazard<CannonBall>("CannonBall", mask: "m_WhatIsGround", prefab: true);
        ball.hitEffect = Effect();
        cannon.BulletPrefab = ball.gameObject;
        cannon.enemyCarriage = Obj("Carriage").AddComponent<EnemyCarriage>();
        Live(cannon);
        Run(3.5f);
        // After 3.5 s the cannon has turned to the player but fired nothing, since playerInArena
        // is still false.
        Assert.True(Facing(cannon.transform, player.transform.position) && Count("CannonBall") == 0); // no player in the carriage's arena yet
        cannon.enemyCarriage.playerInArena = true;
        Run(0.5f);
        // Single throws unless exactly one ball copy was made, and the copy comparing to null
        // shows it was destroyed after its hit.
        Assert.True(Copies("CannonBall").Single() == null && Count("MuzzleFlash") == 1 && Count("HitEffect") == 1 && Health(player) == 2);
    }

    [Fact]
    public void SplitCannonBallSplitsTowardThePlayer()
    {
        var player = StartLevel1();
        var ball = Hazard<SplitCannonBall>("SplitCannonBall", 20, 11.5f, "m_WhatIsGround");
        ball.splitTime = 0.2f; ball.sideAngle = 30; ball.splitBullets = Effect("Split");
        Live(ball);
        // At 0.3 s the 0.2 s split time has passed.
        Run(0.3f);
        Transform[] splits = Copies("Split").Select(s => s.transform).ToArray();
        Assert.True(ball == null && splits.Length == 3 && splits[0].position.x < 20 && Facing(splits[0], player.transform.position)); // flew left, then split
        // The side bullets are turned +30 and -30 degrees from the centre one, matching sideAngle.
        Assert.True(Near(splits[1].eulerAngles.z, splits[0].eulerAngles.z + 30) && Near(splits[2].eulerAngles.z + 30, splits[0].eulerAngles.z));
    }

    [Fact]
    public void RangerBulletsStopAtHardObstaclesAndPans()
    {
        PublicCamera cam = PublicCam();
        Tagged("HardObstacle", 0, -3, 4);
        // Only the downward bullet gets a ground mask; the rightward one is given no mask.
        var down = Hazard<RangerBulletMoveTrail>("Down", 0, 3, "m_WhatIsGround", GroundMask);
        down.down = true; down.hitEffect = Effect();
        var right = Live(Hazard<RangerBulletMoveTrail>("Right", 10, 3));
        Live(down);
        Run(0.3f);
        // The downward bullet ends on the obstacle with one hit effect, while the rightward one
        // keeps flying past x 13.
        Assert.True(down == null && Count("HitEffect") == 1 && right.transform.position.x > 13);
        // Panning the camera is what clears the bullet that is still flying.
        cam.panning = true;
        Run(0.1f);
        Assert.True(right == null);
    }

    [Fact]
    public void BoomDamagerHurtsThePlayerThenGoes()
    {
        var player = StartLevel1();
        var boom = Hazard<BoomDamager>("Boom", player.transform.position.x, player.transform.position.y);
        Trigger(boom.gameObject);
        Live(boom);
        Run(0.1f);
        Assert.Equal(2, Health(player));
        Run(0.2f);
        // Only the BoomDamager component is removed; its GameObject stays in the scene.
        Assert.True(boom.gameObject.GetComponent<BoomDamager>() == null && boom.gameObject != null);
    }

    [Fact]
    public void ElectricBlastCrawlsUpTheWallItMeets()
    {
        PublicCamera cam = PublicCam();
        Ground(0, 0, 20, 1, Scenes.GroundLayer);
        Ground(5, 2, 1, 4, Scenes.GroundLayer);
        var blast = Hazard<ElectricBlast>("ElectricBlast", 0, 0.75f, "m_WalkForwardBlocks", GroundMask);
        blast.stopBlocks = GroundMask; blast.rayLength = 0.6f; blast.checkPoint = blast.transform; blast.right = true;
        Live(blast);
        Run(1.2f); // 0.1 a fixed step along the floor, then up
        Vector3 at = blast.transform.position;
        // The blast stops short of the wall at x 5, between x 3.9 and 4.5, and has switched from
        // moving right to moving up, rising between y 1.5 and 4.
        Assert.True(blast.up && !blast.right && at.x > 3.9f && at.x < 4.5f && at.y > 1.5f && at.y < 4);
        cam.panning = true;
        Run(0.1f);
        Assert.True(blast == null);
    }

    [Fact]
    public void ZapperControllerCyclesItsZappers()
    {
        PublicCam().zapper = true;
        var controller = Hazard<ZapperController>("ZapperController");
        controller.timeBetweenBurst = 1; controller.chargeUpDuration = 0.5f; controller.blastDuration = 1;
        AudioSource spark = Scenes.Child(controller.gameObject, "Spark").AddComponent<AudioSource>(), buzz = Scenes.Child(controller.gameObject, "Buzz").AddComponent<AudioSource>();
        Scenes.Set(controller, "spark", spark);
        Scenes.Set(controller, "buzzing", buzz);
        var zapper = Hazard<ElectricZapper>("Zapper", 5, 0);
        // Each name is both a child object and the zapper field that gets its ParticleSystem, so
        // parts[0] is zapper1, parts[3] electricCircle2 and parts[4] electricCurrent.
        ParticleSystem[] parts = "zapper1 zapper2 electricCircle1 electricCircle2 electricCurrent".Split(' ')
            .Select(n => { var ps = Scenes.Child(zapper.gameObject, n).AddComponent<ParticleSystem>(); Scenes.Set(zapper, n, ps); return ps; }).ToArray();
        (zapper.damageCollider = zapper.gameObject.AddComponent<BoxCollider2D>()).enabled = false;
        Live(controller);
        Live(zapper);
        // charging from 1 s, zapping from 1.5 s to 2.5 s, charging again from 3.5 s
        foreach (var (wait, charging, zapping) in new[] { (1.2f, true, false), (0.5f, true, true), (1f, false, false), (1f, true, false) })
        {
            // The waits add up to checks at 1.2 s, 1.7 s, 2.7 s and 3.7 s, one in each phase of
            // the cycle.
            Run(wait);
            Assert.True(parts[0].isPlaying == charging && parts[3].isPlaying == charging && parts[4].isPlaying == zapping && zapper.damageCollider.enabled == zapping);
            // The charge particles keep playing while the zapper fires, but the spark sound plays
            // only while it charges and the buzz only while it fires.
            Assert.True(spark.isPlaying == (charging && !zapping) && buzz.isPlaying == zapping);
        }
    }

    [Fact]
    public void DynamiteSpawnerBombsThePlayerBelow()
    {
        var player = StartLevel1();
        // The spawner sits above the player at y 9, with its recognizePlayer mask on the player
        // layer.
        var spawner = Hazard<DynamiteSpawner>("DynamiteSpawner", player.transform.position.x, 9, "recognizePlayer");
        spawner.dynaDropPoint = spawner.transform;
        spawner.dynamiteSpawnTime = 1;
        var bomb = Hazard<EnemyBomb>("Dynamite", mask: "whatToBlowUp", prefab: true);
        // The blast prefab gets a 4 by 4 trigger and becomes the bomb's hit effect.
        Trigger(bomb.hitEffect = Hazard<EnemyBombBlast>("BombBlast", prefab: true).gameObject, 4, 4);
        spawner.dynamitePrefab = bomb.gameObject;
        Live(spawner);
        // One step is enough for the spawner to create its first dynamite, parented to the
        // spawner.
        Driver.Step();
        GameObject first = spawner.dynamiteObject;
        Assert.True(first.transform.parent == spawner.transform);
        Run(0.8f);
        // By 0.8 s that dynamite has gone, leaving one blast and a player at health 2.
        Assert.True(first == null && Count("BombBlast") == 1 && Health(player) == 2);
        Run(0.5f);
        Assert.Equal(2, Count("Dynamite")); // a new one after dynamiteSpawnTime
    }

    [Fact]
    public void DynamiteBoomBlastsAllRoundOnce()
    {
        var boom = Hazard<DynamiteBoom>("DynamiteBoom");
        boom.explosionBlast = Effect("Blast");
        Live(boom);
        Run(0.2f);
        // At 0.2 s the boom has not gone off yet.
        Assert.Equal(0, Count("Blast"));
        Run(0.5f);
        // By 0.7 s it has made four blasts. Rounding and taking the result modulo 360 turn their
        // angles into the set 0, 90, 180, 270.
        Assert.Equal(new[] { 0, 90, 180, 270 }, Copies("Blast").Select(b => (int)Math.Round(b.transform.eulerAngles.z) % 360).OrderBy(a => a));
        Assert.True(boom.gameObject.GetComponent<DynamiteBoom>() == null);
    }

    [Fact]
    public void SasSlashAndBullKingSkullFlyOn()
    {
        var slash = Live(Hazard<SasSlash>("SasSlash"));
        var skull = Hazard<BullKingSkull>("Skull");
        skull.moveSpeed = new Vector2(0.1f, -0.2f);
        Live(skull);
        Run(1f);
        Assert.True(Near(slash.transform.position.x, 20)); // 20 units a second
        // A speed of 0.1 by -0.2 each fixed step reaching 5 by -10 in 1 s means 50 fixed steps a
        // second.
        Assert.True(Near(skull.transform.position.x, 5) && Near(skull.transform.position.y, -10)); // per fixed step
    }

    [Fact]
    public void BombBlastBreaksABuildingOnce()
    {
        Tilemap map = Building(-20, 10);
        var blast = Hazard<EnemyBombBlast>("BombBlast", -20, 10);
        // Unity reports trigger contacts only when one of the pair has a Rigidbody2D; a kinematic
        // body gives that without gravity.
        blast.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Trigger(blast.gameObject, 4, 4);
        Live(blast);
        Run(0.1f);
        Assert.Equal(2, map.GetComponent<BlockHealth>().health);
        // A single blast takes the building's health to 2 and leaves this hole, which shows it hit
        // the building only once.
        Assert.Equal(new[] { 25, 5, 5 }, Hole(map));
    }

    // A bubble as the bubble alien shoots it: a bound on each side, bouncing off the ground layer.
    static Transform Bubble(float x, float y, bool left)
    {
        var b = Hazard<BubbleAlienBullet>("Bubble", x, y, "m_WhatToBounce", GroundMask);
        b.startLeft = left;
        Scenes.Set(b, "m_Anim", b.gameObject.AddComponent<Animator>());
        Scenes.Set(b, "rb", b.gameObject.AddComponent<Rigidbody2D>());
        // The body is kinematic, so gravity does not pull the bubble down and only its own script
        // moves it.
        b.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // Each bound is a child half a unit out on its side and fills the field of the same name.
        foreach (var (bound, dx, dy) in new[] { ("rightBound", 0.5f, 0f), ("leftBound", -0.5f, 0f), ("upBound", 0f, 0.5f), ("downBound", 0f, -0.5f) })
            Scenes.Set(b, bound, Scenes.Child(b.gameObject, bound, dx, dy).transform);
        return Live(b).transform;
    }

    [Fact]
    public void BubblesFlyTheWayShotAndBounceOffWallsAndCeilings()
    {
        // A fixed seed makes the bubbles' random movement the same on every run.
        UnityEngine.Random.InitState(3);
        Ground(11.2f, 0, 1, 1, Scenes.GroundLayer); // touches the right bound of the bubble at (10, 0)
        Ground(10, 1.2f, 1, 1, Scenes.GroundLayer); // touches its up bound
        Transform[] left = { Bubble(0, 0, true), Bubble(0, 5, true), Bubble(0, 10, true) };
        Transform cornered = Bubble(10, 0, false);
        Run(1f);
        // All three bubbles shot left, at heights 0, 5 and 10, end left of their start.
        Assert.All(left, b => Assert.True(b.position.x < 0));
        // With walls touching its right and upper bounds, the cornered bubble bounces back, ending
        // left of and below where it began.
        Assert.True(cornered.position.x < 10 && cornered.position.y < 0);
    }

    // ---- targeting ----

    [Theory]
    [InlineData("findPlayer", "Near")] // the nearest player, seen or not
    [InlineData("findPlayerSighted", "Mid")] // the nearest seen
    [InlineData("findPlayerInRange", "Far")] // the first seen
    [InlineData("findEnemySighted", "Enemy")] // the nearest enemy seen
    [InlineData(null, null)] // not the server: nothing
    public void FindClosestFindsOnTheServerAndAimAtTurns(string mode, string expected)
    {
        // With no mode the test runs without a host, and nothing is found.
        if (mode != null) Host();
        Ground(2, 0, 1, 4, Scenes.GroundLayer); // a wall hides what is right of it
        // Near at x 4 is behind the wall at x 2, so the sighted modes skip it and pick Mid at x -6
        // or Far at (-10, 3).
        foreach (var (name, x, y) in new[] { ("Near", 4f, 0f), ("Far", -10f, 3f), ("Mid", -6f, 0f) })
        {
            GameObject player = Tagged("Player", x, y, 1, 2);
            player.name = name;
            player.layer = 8;
        }
        Live(Scenes.Enemy(6, 5));
        Live(Scenes.Enemy(-3, 5)).name = "Enemy";
        // The mask covers players, ground and enemies, so the wall can block a line of sight.
        var finder = Hazard<FindClosest>("Finder", 0, 0, "m_WhatCanSee", PlayerMask | GroundMask | (1 << Scenes.EnemyLayer));
        finder.castFromTarget = finder.transform;
        // Only one search flag is set, chosen by its field name.
        if (mode != null) Scenes.Set(finder, mode, true);
        var aim = Hazard<AimAt>("Arm", 0, 1);
        aim.findClosest = finder;
        aim.sightLine = aim.transform;
        Live(finder);
        Live(aim);
        Run(0.1f);
        // The collider found for an enemy sits two levels below the named enemy object, so the
        // test climbs two parents.
        GameObject found = mode == "findEnemySighted" ? finder.closestEnemy.transform.parent.parent.gameObject : finder.closestPlayer;
        Assert.Equal(expected, found == null ? null : found.name);
        // Whenever a player is found, the arm must have turned to face it.
        Assert.True(finder.closestPlayer == null || Facing(aim.transform, finder.closestPlayer.transform.position));
    }
}
