/*
 * Checks enemy behaviour by building small scenes with the inherited helpers, wiring each enemy's
 * components and fields by hand, then advancing frames through Driver and asserting on positions,
 * velocities, animator parameters and counts of tagged objects. Most tests set fields and targets
 * before calling Live, so the first frame already sees the configured scene. Tests that depend on
 * random choices seed UnityEngine.Random first, which makes the outcome the same on every run.
 * Track stores its extremes in the static min and max fields, and tests read them right after the
 * call.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyAiTests : EnemyScene
{
    /// <summary>
    /// Shared by Track and the tests that call it; each Track call overwrites both, so read them
    /// before tracking again.
    /// </summary>
    static float min, max;

    // Steps the frames, keeping the lowest and highest x the object reaches.
    static void Track(Transform t, int frames, Action each = null)
    {
        // Seeding both extremes from the start position means a body that never moves ends with
        // min equal to max.
        min = max = t.position.x;
        for (int i = 0; i < frames; i++)
        {
            Driver.Step();
            // The callback runs after the frame step but before the sample, so any position it
            // sets affects the next frame, not the one just recorded.
            each?.Invoke();
            min = Math.Min(min, t.position.x);
            max = Math.Max(max, t.position.x);
        }
    }

    // ---- ledge gunners ----

    [Fact]
    public void GroundRangerWalksItsLedgeAndFiresAtAPlayerInSight()
    {
        Host();
        Ground(0, 0, 10, 1, G);
        // Live wraps the built enemy and returns it, so moveSpeed can still be changed before the
        // first frame.
        var ai = Live(Ai<GroundRangerAi>(0, 1.5f, Shot("Bullet")));
        ai.moveSpeed = 4;
        Track(ai.transform, 300);
        // With the ground built here, the walk is expected to turn near x = -4 and x = 4, within a
        // 0.2 tolerance either side.
        Assert.InRange(min, -4.2f, -3.8f);
        Assert.InRange(max, 3.8f, 4.2f);
        // The player is placed 6 units to the right of wherever the patrol ended, at the ranger's
        // own height, so it is in sight and facing Direction 1 is expected.
        Target(ai.transform.position.x + 6, 1.5f);
        Driver.Run(1f);
        Assert.Equal(1, Count("Bullet"));
        Assert.Equal(1, ai.m_Anim.GetInteger("Direction"));
        Assert.Empty(Driver.Errors);
    }

    // Each gate stops the walk and the gun: a sleeping activator, a panning camera, a dying enemy, a client; a far player only the gun.
    [Theory]
    [InlineData("asleep")]
    [InlineData("panning")]
    [InlineData("dying")]
    [InlineData("client")]
    [InlineData("far")]
    public void GroundRangerHoldsStillBehindItsGates(string gate)
    {
        // Only the client case skips Host, so that case alone runs without host authority.
        if (gate != "client") Host();
        Ground(0, 0, 10, 1, G);
        var ai = Ai<GroundRangerAi>(0, 1.5f, Shot("Bullet"));
        ai.enemyActivator.active = gate != "asleep";
        Cameras(gate == "panning");
        Scenes.Set(ai.enemy, "deathTime", 60f);
        // At 40 the player is out of the gun's reach, while 4 keeps it in reach for every other
        // gate.
        Target(gate == "far" ? 40 : 4, 1.5f);
        // The gates are set before Live, so the first frame already runs behind them.
        Live(ai);
        Driver.Step();
        // The dying case deals damage after one frame, so the enemy is alive when it starts and
        // dying for the rest of the run.
        if (gate == "dying") ai.enemy.DmgEnemy(100);
        Driver.Run(3f);
        Assert.Equal(0, Count("Bullet"));
        // Only the far gate may move the ranger off x = 0; every other gate must keep the walk
        // stopped too.
        Assert.Equal(gate == "far", ai.transform.position.x != 0);
    }

    [Fact]
    public void PirateGruntShootsOrThrowsItsSword()
    {
        Host();
        Ground(0, 0, 10, 1, G);
        var ai = Ai<PirateGruntAi>(0, 1.5f, Shot("Bullet"));
        ai.SwordPrefab = Shot("Sword");
        ai.shootPause = 0.1f;
        Target(-4, 1.5f);
        // With seed 8, ten seconds of fighting is expected to include both bullet shots and sword
        // throws.
        UnityEngine.Random.InitState(8);
        Live(ai);
        Driver.Run(10f);
        Assert.True(Count("Bullet") > 1 && Count("Sword") > 1);
    }

    [Fact]
    public void AlienGruntChargesAndFiresAnElectricBlast()
    {
        Host();
        Ground(0, 0, 10, 1, G);
        var ai = Ai<AlienGruntAi>(0, 1.5f);
        ai.electricBlastPrefab = Shot("Blast");
        // mobile is off so the final x = 0 check shows the grunt stayed put during the charge.
        ai.mobile = false;
        Target(4, 1.5f);
        Live(ai);
        Driver.Run(2.5f);
        // Charging is expected to last past 2.5 s and end before 2.8 s, with exactly one blast
        // released when it stops.
        Assert.True(ai.electricity.isPlaying);
        Driver.Run(0.3f);
        Assert.False(ai.electricity.isPlaying);
        Assert.Equal(1, Count("Blast"));
        Assert.Equal(0, ai.transform.position.x);
    }

    [Fact]
    public void BigShotgunnerFiresAThreeBulletSpread()
    {
        Host();
        Ground(0, 0, 10, 1, G);
        var ai = Live(Ai<BigShotgunner>(0, 1.5f, Shot("Bullet")));
        ai.sideAngle = 15;
        Target(5, 2f);
        Driver.Run(2.4f);
        // Angles are shifted into -180..180 so spreads that straddle zero sort correctly; for
        // example 350 becomes (350 + 180) % 360 - 180 = -10. After sorting, the middle entry is
        // the centre shot.
        float[] z = GameObject.FindGameObjectsWithTag("Bullet").Select(b => (b.transform.eulerAngles.z + 180) % 360 - 180).OrderBy(a => a).ToArray();
        Assert.Equal(3, z.Length);
        // The side shots must sit exactly sideAngle (15) either side of the centre, to two decimal
        // places.
        Assert.Equal(z[1] - 15, z[0], 2);
        Assert.Equal(z[1] + 15, z[2], 2);
    }

    [Fact]
    public void BillyFiresBurstsOrThrowsDynamite()
    {
        Host();
        Ground(0, 0, 10, 1, G);
        var billy = Ai<Billy>(0, 1.5f, Shot("Bullet"));
        GameObject dynamite = billy.objects.dynamitePrefab = Shot("Dynamite");
        // Gravity is removed so the dynamite's velocity stays what Billy gave it and can be
        // compared exactly below.
        dynamite.AddComponent<Rigidbody2D>().gravityScale = 0;
        dynamite.AddComponent<BillysWeapons>();
        // The player is placed on the left, so the throw is expected with x mirrored, giving (-6,
        // 4).
        billy.dynamiteMove = new Vector2(6, 4);
        billy.pauseBetweenShot = 0.1f;
        Target(-5, 1.5f);
        UnityEngine.Random.InitState(3);
        Live(billy);
        Driver.Run(12f);
        // Runs up to 300 more frames until any burst or throw in progress finishes, so the bullet
        // count is not read in the middle of a burst.
        for (int i = 0; i < 300 && (billy.shooting || billy.throwingDynamite); i++) Driver.Step();
        // A positive multiple of 3 means every burst fired all three bullets.
        Assert.True(Count("Bullet") > 0 && Count("Bullet") % 3 == 0);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Dynamite"));
        Assert.All(GameObject.FindGameObjectsWithTag("Dynamite"), d => Assert.Equal(new Vector2(-6, 4), d.GetComponent<Rigidbody2D>().velocity));
        Assert.Empty(Driver.Errors);
    }

    // ---- fliers ----

    [Theory]
    [InlineData(typeof(HoverboardAlienAi))]
    [InlineData(typeof(AlienConvertibleAi))]
    public void AlienFlierWandersInItsBoxAndShoots(Type type)
    {
        Host();
        Enemy e = Scenes.Enemy(0, 10);
        var parts = Rig(e, Shot("Bullet"));
        // A spread of 3 around the spawn point at (0, 10) gives the box checked each frame: x in
        // -3..3 and y in 7..13, each with a 0.1 margin.
        parts["xSpread"] = parts["ySpread"] = 3;
        parts["maxSpeed"] = 4;
        parts["minSpeed"] = 2;
        Wire(e.gameObject.AddComponent(type), parts);
        UnityEngine.Random.InitState(4);
        Live(e);
        for (int i = 0; i < 400; i++)
        {
            Driver.Step();
            Assert.InRange(e.transform.position.x, -3.1f, 3.1f);
            Assert.InRange(e.transform.position.y, 6.9f, 13.1f);
        }
        // The player is put 8 units to the left of the flier's current position, so one shot and
        // Direction -1 are expected.
        Target(e.transform.position.x - 8, 10);
        Driver.Run(0.5f);
        Assert.Equal(1, Count("Bullet"));
        Assert.Equal(-1, ((Animator)parts["m_Anim"]).GetInteger("Direction"));
    }

    // Random.Range(0, 1) on ints is always 0, so Attack never chose the bomb; mended to Range(0, 2).
    [Fact]
    public void AlienAstronautThrowsGunsOrABomb()
    {
        Host();
        Cameras();
        var ai = Ai<AlienAstronautAi>(0, 10, Bomb());
        ai.AstronautGun = AstronautGun();
        // Zero pause and wind-up let several attacks fit into one second.
        ai.shootPause = 0;
        ai.shootWindTime = 0;
        Target(8, 2);
        UnityEngine.Random.InitState(5);
        Live(ai);
        Driver.Run(1f);
        // Guns are expected to be thrown in threes, so the count must be a non-zero multiple of 3.
        Assert.True(Count("AstronautGun") >= 3 && Count("AstronautGun") % 3 == 0);
        Assert.NotEqual(0, Count("Bomb"));
    }

    [Fact]
    public void AstronautGunShootsAndFallsAndBombBursts()
    {
        Host();
        Cameras();
        // The gun and the bomb are spawned on their own, with no astronaut, so only their own
        // logic moves them.
        var gun = UnityEngine.Object.Instantiate(AstronautGun()).GetComponent<AstronautGun>();
        gun.destination = new Vector2(5, 5);
        var bomb = UnityEngine.Object.Instantiate(Bomb()).GetComponent<AstronautBomb>();
        bomb.destination = new Vector2(-3, 4);
        Driver.Run(2.95f);
        // At 2.95 s the gun is expected to sit exactly at its destination and not to have fired;
        // it fires within the next 0.1 s.
        Assert.Equal(new Vector3(5, 5, 0), gun.transform.position);
        Assert.Equal(0, Count("Bullet"));
        Driver.Run(0.1f);
        Assert.Equal(1, Count("Bullet"));
        // Unity overloads == so a destroyed object compares equal to null; this confirms the bomb
        // removed itself.
        Assert.True(bomb == null);
        ElectricBlast[] blasts = GameObject.FindGameObjectsWithTag("Blast").Select(b => b.GetComponent<ElectricBlast>()).ToArray();
        Assert.Equal(4, blasts.Length);
        // The burst must produce one blast for each of the four directions, not four blasts in the
        // same direction.
        Assert.True(blasts.Count(b => b.right) == 1 && blasts.Count(b => b.down) == 1 && blasts.Count(b => b.left) == 1 && blasts.Count(b => b.up) == 1);
        Driver.Run(1f);
        // After firing, the gun is expected to fall below y = 0 and later be destroyed.
        Assert.True(gun.transform.position.y < 0);
        Driver.Run(4.1f);
        Assert.True(gun == null);
        Assert.Empty(Driver.Errors);
    }

    /// <summary>
    /// Builds the AstronautGun prefab; its private light field gets a ParticleSystem, and it shoots
    /// Bullet objects from its own transform.
    /// </summary>
    static GameObject AstronautGun()
    {
        GameObject g = Shot("AstronautGun");
        var gun = g.AddComponent<AstronautGun>();
        Scenes.Set(gun, "light", g.AddComponent<ParticleSystem>());
        gun.ammunition = Shot("Bullet");
        gun.shootPoint = g.transform;
        return g;
    }

    /// <summary>
    /// Builds a Bomb prefab whose ElectricBlast child prefab checks from its own transform.
    /// </summary>
    static GameObject Bomb()
    {
        GameObject blast = Shot("Blast"), b = Shot("Bomb");
        blast.AddComponent<ElectricBlast>().checkPoint = blast.transform;
        b.AddComponent<AstronautBomb>().electricBlast = blast;
        return b;
    }

    [Fact]
    public void BubbleAlienBouncesShootsAndFallsWhenPopped()
    {
        Host();
        // Two tall walls and a ceiling box in the bubble alien; the per-frame bounds check below
        // expects it to stay inside them.
        Ground(-5, 4, 1, 16, G);
        Ground(5, 4, 1, 16, G);
        Ground(0, 11, 9, 1, G);
        Enemy e = Scenes.Enemy(0, 5);
        e.shell = true;
        var rb = e.GetComponent<Rigidbody2D>();
        // A dynamic body with no gravity lets the alien float and bounce until it is popped.
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.gravityScale = 0;
        GameObject go = e.gameObject;
        var parts = Rig(e, Bubble());
        var head = (GameObject)parts["headHitbox"];
        // The head starts on layer 0 so the later layer-11 check shows that popping changed it.
        head.layer = 0;
        // Each bound gets a point one unit out from the body in its own direction.
        foreach (var (bound, x, y) in new[] { ("rightBound", 1, 0), ("leftBound", -1, 0), ("upBound", 0, 1), ("downBound", 0, -1) }) parts[bound] = Pt(go, bound, x, y);
        parts["m_WhatToBounce"] = GroundMask;
        // All three sprite fields share one renderer, so the sorting-layer check after popping
        // reads the value set on it.
        parts["headSprite"] = parts["lArmSprite"] = parts["rArmSprite"] = go.AddComponent<SpriteRenderer>();
        parts["maxSpeed"] = 6;
        Wire(go.AddComponent<BubbleAlienAi>(), parts);
        Target(-3, 0);
        UnityEngine.Random.InitState(6);
        Live(e);
        for (int i = 0; i < 400; i++)
        {
            Driver.Step();
            Assert.InRange(go.transform.position.x, -3.5f, 3.5f);
            Assert.InRange(go.transform.position.y, -2.3f, 9.5f);
        }
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Bubble"));
        // With the player on the left, every bubble fired is expected to start moving left.
        Assert.All(GameObject.FindGameObjectsWithTag("Bubble"), b => Assert.True(b.GetComponent<BubbleAlienBullet>().startLeft));

        e.DmgEnemy(10);
        // Moving the body up to y = 8 after damage gives room to show it drops, with gravity scale
        // 3, within 0.2 s.
        go.transform.position = new Vector3(0, 8, 0);
        Driver.Run(0.2f);
        Assert.True(go.transform.position.y < 7.9f && rb.gravityScale == 3);
        Assert.Equal(11, head.layer);
        Assert.Equal("Enemy", go.GetComponent<SpriteRenderer>().sortingLayerName);
    }

    static GameObject Bubble()
    {
        GameObject b = Shot("Bubble");
        var bubble = b.AddComponent<BubbleAlienBullet>();
        Scenes.Set(bubble, "m_Anim", b.AddComponent<Animator>());
        Scenes.Set(bubble, "rb", b.AddComponent<Rigidbody2D>());
        b.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        foreach (string bound in new[] { "rightBound", "leftBound", "upBound", "downBound" }) Scenes.Set(bubble, bound, b.transform);
        return b;
    }

    [Fact]
    public void HoverCraftRidesWithTheCameraAndAttacks()
    {
        Host();
        Cameras();
        var ai = Ai<HoverCraftAi>(0, 0);
        ai.findClosest.findPlayer = true;
        // The alien's own transform serves as the barrel end, so shots start from the craft
        // itself.
        ai.barrelEnd1 = ai.transform;
        Target(50, -5);
        UnityEngine.Random.InitState(1);
        Live(ai);
        Driver.Run(1f);
        // The camera is moved so the following checks show the craft's x following it.
        AccordionCamera.instance.transform.position = new Vector3(10, 0, 0);
        Driver.Run(1f);
        Assert.Equal(90, ai.transform.position.x, 0);
        Driver.Run(3f);
        Assert.Equal(64.5f, ai.transform.position.x, 0);
        // Steps up to 600 frames until either attack flag is set; the assertion after the loop
        // fails if neither started in time.
        for (int i = 0; i < 600 && !ai.m_Anim.GetBool("LaserOn") && !ai.m_Anim.GetBool("Shooting"); i++) Driver.Step();
        Assert.True(ai.m_Anim.GetBool("LaserOn") || ai.m_Anim.GetBool("Shooting"));
    }

    [Fact]
    public void AirEnemyKeepsItsHeightAndPatrolsItsSpawnerBounds()
    {
        // Runs without Host, and the drone is spawned through an EnemySpawner instead of being
        // placed directly.
        Ground(0, 0, 40, 1, G);
        GameObject drone = Shot("Drone");
        var ai = drone.AddComponent<AirEnemyAi>();
        ai.rb = drone.AddComponent<Rigidbody2D>();
        ai.rb.bodyType = RigidbodyType2D.Kinematic;
        ai.m_Anim = drone.AddComponent<Animator>();
        ai.verticalDetector = drone.transform;
        ai.recognizeWalls = GroundMask;
        ai.moveSpeed = 5;
        ai.moveUpSpeed = 4;
        var spawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
        spawner.transform.position = new Vector3(0, 3, 0);
        spawner.enemyPrefab = drone;
        spawner.rightPatrolX = new Vector2(5, 0);
        spawner.leftPatrolX = new Vector2(-5, 0);
        spawner.SpawnEnemy();
        Transform d = GameObject.FindGameObjectWithTag("Drone").transform;
        Track(d, 360);
        // After SpawnEnemy the spawner is expected to destroy itself, so only the spawned drone is
        // left.
        Assert.True(spawner == null);
        // Although the spawner sits at y = 3, the drone is expected to end between 10.4 and 13
        // above the ground.
        Assert.InRange(d.position.y, 10.4f, 13f);
        // The patrol is expected to turn at the spawner's patrol points, x = -5 and x = 5, within
        // 0.2.
        Assert.InRange(min, -5.2f, -4.9f);
        Assert.InRange(max, 4.9f, 5.2f);
    }

    // ---- melee and others ----

    [Fact]
    public void KungfuKickerChasesAndKicks()
    {
        Ground(0, 0, 40, 1, G);
        var kicker = Ai<KungfuKicker>(0, 1.5f);
        kicker.moveSpeed = 3;
        // The trigger sensor sits 1.5 units from the kicker and tells it when the player is close
        // enough to kick.
        GameObject sensor = Scenes.Child(kicker.gameObject, "KickSensor", 1.5f);
        sensor.AddComponent<BoxCollider2D>().isTrigger = true;
        sensor.AddComponent<kickSensor>().kungfuKicker = kicker;
        GameObject player = Target(8, 1.5f);
        Live(kicker);
        Driver.Run(1f);
        // While chasing, velocity x equals moveSpeed (3) toward the player at x = 8.
        Assert.Equal(3, kicker.objects.rb.velocity.x);
        // Steps until a kick starts, up to 300 frames; it is expected to start with the kicker
        // between x = 5 and 6.5.
        for (int i = 0; i < 300 && !kicker.kicking; i++) Driver.Step();
        Assert.InRange(kicker.transform.position.x, 5, 6.5f);
        Driver.Step();
        // One frame into the kick, velocity x jumps to 20.
        Assert.Equal(20, kicker.objects.rb.velocity.x);
        Assert.True(kicker.objects.m_Anim.GetBool("Kicking"));
        // The player is moved far away so the kick can end on its own without starting a new one.
        player.transform.position = new Vector3(30, 30, 0);
        Driver.Run(1.1f);
        Assert.False(kicker.kicking || kicker.objects.m_Anim.GetBool("Kicking"));
    }

    [Fact]
    public void FlailerChasesWhatItSees()
    {
        Ground(0, 0, 40, 1, G);
        var flailer = Ai<FlailerAi>(0, 1.5f);
        flailer.moveSpeed = 3;
        flailer.spinSpeed = 90;
        Target(-8, 1.5f);
        Live(flailer);
        Driver.Run(1f);
        Assert.Equal(-3, flailer.objects.rb.velocity.x);
        // At spinSpeed 90 degrees per second, one second turns the forearm to 90 degrees.
        Assert.Equal(90, flailer.objects.rForeArm.eulerAngles.z, 0);
        // A wall placed between the flailer and the player at -8 blocks its view, and within two
        // frames it stops.
        Ground(-5, 2, 1, 4, G);
        Driver.Steps(2);
        Assert.Equal(0, flailer.objects.rb.velocity.x);
    }

    [Fact]
    public void GroundEnemyRunsAndTurnsAtLedges()
    {
        Ground(0, 0, 10, 1, G);
        var ai = Live(Ai<GroundEnemyAi>(0, 1.5f));
        // Moving a child named L to reverseCheck makes the ledge check follow the body.
        ai.reverseCheck = ai.transform.Find("L");
        ai.sprintSpeed = 5;
        // the run animation faces the prefab and its reverse check the way moveDir says (the stand-in Animator does not animate)
        Track(ai.transform, 240, () => ai.reverseCheck.localPosition = new Vector3(ai.m_Anim.GetInteger("moveDir"), 0, 0));
        // The run is expected to turn just inside the ledges, between 4 and 4.3 units from the
        // centre on each side.
        Assert.InRange(min, -4.3f, -4f);
        Assert.InRange(max, 4f, 4.3f);
    }

    [Fact]
    public void GroundEnemyTurnsOnceAtALedgeAndNotInTheAir()
    {
        Ground(0, 0, 10, 1, G);
        var ai = Live(Ai<GroundEnemyAi>(0, 1.5f));
        ai.reverseCheck = ai.transform.Find("L");  // not turned with it: still past the edge after the turn
        ai.sprintSpeed = 5;
        int turns = 0, dir = -1;
        // Counts each change of direction, starting from -1, across both Track calls.
        Action count = () => { if (ai.direction != dir) { turns++; dir = ai.direction; } };
        Track(ai.transform, 90, count);
        // One turn, and the body moving more than 1 unit past its lowest x, show that the check
        // still hanging over the edge did not make it flip back and forth.
        Assert.True(turns == 1 && ai.transform.position.x > min + 1);
        ai.reverseCheck.localPosition = new Vector3(1, 0, 0);  // ahead again; a jump leaves it over nothing
        ai.EnemyJump();
        Track(ai.transform, 30, count);
        // No new turn during the jump: an airborne enemy must not turn even when its check is over
        // nothing.
        Assert.Equal(1, turns);
    }

    [Fact]
    public void HeadlessGhostFacesAndThrowsItsHead()
    {
        var ghost = Ai<HeadlessGhost>(0, 1.5f);
        ghost.timeBetweenThrows = 2;
        Target(-6, 1.5f);
        Live(ghost);
        Driver.Steps(2);
        Animator anim = ghost.objects.m_Anim;
        // Within two frames, a player on the left must make the ghost face left and trigger a
        // throw.
        Assert.True(anim.GetBool("FaceLeft") && anim.GetBool("ThrowHead"));
        // The trigger is cleared by hand so that the next throw becomes visible as a new set.
        anim.ResetTrigger("ThrowHead");
        Driver.Run(1.5f);
        Assert.False(anim.GetBool("ThrowHead"));
        Driver.Run(0.6f);
        // The next throw is expected between 1.5 and 2.1 s, in line with timeBetweenThrows = 2.
        Assert.True(anim.GetBool("ThrowHead"));
    }

    [Fact]
    public void EnemySwingSwingsAtATargetInReach()
    {
        var swing = new GameObject("Swinger").AddComponent<EnemySwing>();
        swing.m_Anim = swing.gameObject.AddComponent<Animator>();
        swing.SwingCheck = swing.transform;
        swing.swingRadius = 2;
        // The swing check looks only at layer 8, the mask 1 << 8.
        Scenes.Set(swing, "whatToSwingAt", (LayerMask)(1 << 8));
        GameObject player = Target(4, 0);
        Driver.Run(0.5f);
        Assert.False(swing.m_Anim.GetBool("swing"));
        // Moving the player to distance 2 puts it inside swingRadius, where at 4 it was out of
        // reach.
        player.transform.position = new Vector3(2, 0, 0);
        Driver.Steps(2);
        Assert.True(swing.m_Anim.GetBool("swing"));
        swing.m_Anim.ResetTrigger("swing");
        // After a swing, the next is expected between 2.8 and 3.1 s later.
        Driver.Run(2.8f);
        Assert.False(swing.m_Anim.GetBool("swing"));
        Driver.Run(0.3f);
        Assert.True(swing.m_Anim.GetBool("swing"));
    }

    [Fact]
    public void CowboyMonkTeleportsAndShootsWhileVisible()
    {
        var ai = Ai<CowboyMonkAi>(0, 0, Shot("Bullet"));
        var arm = ai.transform.Find("Arm").gameObject.AddComponent<CowboyMonkArm>();
        // The arm is wired from the same parts collection that the wiring helpers use for the
        // monk.
        Wire(arm, parts);
        ai.objects.monkArm = arm;
        arm.objects.cowMonk = ai;
        arm.shootPause = 0.5f;
        ai.visibleTime = 2;
        ai.vanishingSpeed = 1;
        Target(5, 0);
        Live(ai);
        // visibleTime is 2, so by 2.05 s the monk has vanished; the bullet count is saved to show
        // it does not fire while hidden.
        Driver.Run(2.05f);
        Assert.False(ai.objects.m_Anim.GetBool("Visible"));
        int shots = Count("Bullet");
        Driver.Run(1f);
        // It is expected to reappear at y = 20, exactly 10 units to one side of the player at x =
        // 5.
        Assert.Equal(20, ai.transform.position.y);
        Assert.Equal(10, Math.Abs(ai.transform.position.x - 5));
        Assert.True(ai.objects.m_Anim.GetBool("Visible"));
        Assert.Equal(shots, Count("Bullet"));
        Driver.Run(1.5f);
        // Once visible again, with shootPause 0.5, 1.5 s gives the arm time to fire again.
        Assert.True(ai.visible && Count("Bullet") > shots);
    }

    [Fact]
    public void RevolvingSkullCrawlsRoundItsBlock()
    {
        Host();
        Ground(0, 0, 4, 4, G);
        // The skull starts just above the left half of a 4 by 4 block centred on the origin.
        GameObject go = Obj("Skull", -1, 2.1f);
        var skull = go.AddComponent<RevolvingSkull>();
        skull.m_WalkForwardBlocks = GroundMask;
        skull.checkPoint = go.transform;
        skull.right = true;
        Live(skull);
        bool below = false, left = false;
        for (int i = 0; i < 300; i++)
        {
            Driver.Step();
            Vector3 p = go.transform.position;
            // max(|x|, |y|) is the distance from the block's square outline, so 1.9 to 2.5 means
            // the skull stays on the block's faces; for example (-1, 2.1) gives 2.1.
            Assert.InRange(Math.Max(Math.Abs(p.x), Math.Abs(p.y)), 1.9f, 2.5f);
            // These flags record that it has reached both the underside and the left face, so it
            // went round the block.
            below |= p.y < -1.9f;
            left |= p.x < -1.9f;
        }
        Assert.True(below && left);
    }

    [Fact]
    public void RigidBodyMoverKeepsOrStartsItsVelocity()
    {
        // Builds an inactive mover and activates it only after its fields are set, so the mover
        // starts with its final settings.
        Rigidbody2D Mover(bool constant, bool xOnly, float start)
        {
            GameObject go = Obj("Mover");
            go.AddComponent<Rigidbody2D>().gravityScale = 0;
            var m = go.AddComponent<RigidBodyMover>();
            m.velocity = new Vector2(3, 2);
            m.constantMotion = constant;
            m.xOnly = xOnly;
            m.startTime = start;
            go.SetActive(true);
            return go.GetComponent<Rigidbody2D>();
        }
        Rigidbody2D steady = Mover(true, false, 0), later = Mover(false, false, 1), flat = Mover(true, true, 0);
        Driver.Run(0.5f);
        Assert.Equal(Vector2.zero, later.velocity);
        // Overwrites both constant movers' velocity to test what each restores.
        steady.velocity = flat.velocity = new Vector2(0, -4);
        Driver.Run(1f);
        // Constant motion restores the full (3, 2); xOnly restores only x, keeping the overwritten
        // y of -4.
        Assert.Equal(new Vector2(3, 2), steady.velocity);
        Assert.Equal(new Vector2(3, -4), flat.velocity);
        // The delayed mover has started by now with its set velocity.
        Assert.Equal(new Vector2(3, 2), later.velocity);
        later.velocity = Vector2.zero;
        Driver.Steps(2);
        // Without constantMotion it does not reapply its velocity once cleared.
        Assert.Equal(Vector2.zero, later.velocity);
    }

    [Fact]
    public void EnemyShootingFiresWhenNotPatrolling()
    {
        Sounds("DefaultShot");
        EnemyShooting Gun(bool patrolling)
        {
            var gun = new GameObject("Gun").AddComponent<EnemyShooting>();
            gun.BulletPrefab = Shot("Bullet");
            gun.MuzzleFlashPrefab = Shot("Muzzle").transform;
            // With shootPause 1, the non-patrolling gun fires three shots in 2.1 s, near 0, 1 and
            // 2 s, which is the whole count expected.
            gun.shootPause = 1;
            gun.armPatrolMode = patrolling;
            return gun;
        }
        Gun(true);
        EnemyShooting firing = Gun(false);
        Driver.Run(2.1f);
        GameObject[] bullets = GameObject.FindGameObjectsWithTag("Bullet");
        Assert.Equal(3, bullets.Length);
        // Bullets are expected to be turned to x = 270 degrees, within 1 degree.
        Assert.Equal(270, bullets[0].transform.eulerAngles.x, 1);
        // Every muzzle flash is parented to the gun that is firing.
        Assert.All(GameObject.FindGameObjectsWithTag("Muzzle"), m => Assert.Equal(firing.transform, m.transform.parent));
        Assert.True(Playing("DefaultShot"));
    }

    // ---- arena enemies ----

    [Fact]
    public void ArenaGroundEnemyStalks()
    {
        Ground(0, 0, 40, 1, G);
        var ai = Ai<ArenaGroundEnemyAi>(0, 1.5f);
        ai.stalker = true;
        Target(-20, 1.5f);
        Live(ai);
        Driver.Run(0.2f);
        // The stalker is expected to run at -20 toward the far player, and to slow to -10 two
        // frames after a wall is placed between them.
        Assert.Equal(-20, ai.objects.rb.velocity.x);
        Ground(-8, 2, 1, 4, G);
        Driver.Steps(2);
        Assert.Equal(-10, ai.objects.rb.velocity.x);
    }

    [Fact]
    public void ArenaEnemiesParachuteIn()
    {
        UnityEngine.Random.InitState(7);
        // The three arena enemy types start high up at x = -10, 0 and 10; startParachuting is a
        // private field set before each goes live, and each head hitbox is collected.
        GameObject[] heads = new Component[] { Ai<ArenaGroundEnemyAi>(-10, 70), Ai<ArenaGroundRangerAi>(0, 70), Ai<ArenaSasquatchWithCannon>(10, 70) }
            .Select(ai => { Scenes.Set(ai, "startParachuting", true); Live(ai); return ai.transform.Find("Graphic/Head Hitbox").gameObject; }).ToArray();
        Driver.Steps(2);
        // Head layer 16 while parachuting, with descent held at -10.
        Assert.All(heads, h => Assert.Equal(16, h.layer));
        Assert.All(heads, h => Assert.Equal(-10, h.GetComponentInParent<Rigidbody2D>().velocity.y));
        var landed = new float?[3];
        for (int i = 0; i < 300; i++)
        {
            Driver.Step();
            for (int j = 0; j < 3; j++)
                if (landed[j] == null && heads[j].layer == 11) landed[j] = heads[j].transform.root.position.y;
        }
        // With seed 7, each enemy must land within 0.5 of one of the heights 27, 42 or 57.
        Assert.All(landed, y => Assert.Contains(new[] { 27f, 42f, 57f }, stop => Math.Abs(stop - y.Value) < 0.5f));
    }

    [Fact]
    public void ArenaRangerPatrolsAndShoots()
    {
        Sounds("EnemyShot");
        Ground(0, 0, 40, 1, G);
        var ai = Ai<ArenaGroundRangerAi>(0, 1.5f, Shot("Bullet"));
        ai.patrolMoveSpeed = 4;
        var arm = ai.transform.Find("Arm").gameObject.AddComponent<ArenaRangerArm>();
        Wire(arm, parts);
        arm.arenaGAi = ai;
        arm.shootPause = 1;
        // A wall at x = 4 stands between the ranger and the player at x = 8.
        Ground(4, 2, 1, 4, G);
        Target(8, 1.5f);
        Live(ai);
        Driver.Run(1f);
        // During the first second the ranger patrols at patrolMoveSpeed 4 without firing.
        Assert.True(ai.patrolMode);
        Assert.Equal(4, ai.objects.rb.velocity.x);
        Assert.Equal(0, Count("Bullet"));
        Driver.Run(1f);
        // By two seconds it has left patrol mode, stopped between x = 4.5 and 5.5, fired once and
        // played EnemyShot.
        Assert.False(ai.patrolMode);
        Assert.InRange(ai.transform.position.x, 4.5f, 5.5f);
        Assert.Equal(1, Count("Bullet"));
        Assert.True(Playing("EnemyShot"));
    }

    [Fact]
    public void ArenaSasquatchClosesInAndLobsShells()
    {
        Ground(0, 0, 80, 1, G);
        var sas = Ai<ArenaSasquatchWithCannon>(0, 1.5f);
        // The sensor helper gives the sasquatch a 10 by 4 trigger for counting players in range.
        Sensor(sas.gameObject).AddComponent<ArenaSasquatchSensor>().sasAi = sas;
        var cannon = Scenes.Child(sas.gameObject, "Cannon", 0, 1).AddComponent<ArenaProjectileLauncher>();
        cannon.sasWithCannon = sas;
        cannon.shootPoint = cannon.transform;
        cannon.bulletPrefabs = Shot("Shell").AddComponent<Rigidbody2D>();
        Target(-25, 1.5f);
        // Two players, on either side; only the one at x = 20 is expected to be in range when the
        // first shell fires.
        Target(20, 1.5f);
        Live(sas);
        while (Count("Shell") == 0) Driver.Step();
        Assert.Equal(1, sas.playersInRange);
        // The sasquatch is expected to have closed in to about x = 15, 5 units short of the player
        // at 20.
        Assert.InRange(sas.transform.position.x, 14.5f, 15.5f);
        Rigidbody2D first = GameObject.FindGameObjectWithTag("Shell").GetComponent<Rigidbody2D>();
        while (first.transform.position.x < 20) Driver.Step();
        // The lob must still be at the player's height, 1.5 within 0.3, when it reaches the
        // player.
        Assert.InRange(first.transform.position.y, 1.2f, 1.8f);
        Driver.Run(3f);
        Assert.Equal(3, Count("Shell"));
        // Every shell is expected to leave with x velocity 30.
        Assert.All(GameObject.FindGameObjectsWithTag("Shell"), s => Assert.Equal(30, s.GetComponent<Rigidbody2D>().velocity.x, 2));
    }

    static GameObject Sensor(GameObject parent)
    {
        // Builds a 10 by 4 trigger child; the artillery and sasquatch tests attach their sensor
        // scripts to it.
        GameObject sensor = Scenes.Child(parent, "Sensor");
        sensor.AddComponent<BoxCollider2D>().size = new Vector2(10, 4);
        sensor.GetComponent<BoxCollider2D>().isTrigger = true;
        return sensor;
    }

    // ---- artillery and carriage ----

    [Fact]
    public void GroundArtilleryFiresWhilePlayersAreInRange()
    {
        Host();
        var art = Ai<GroundArtilleryAi>(0, 1.5f);
        art.shootPoint = art.transform;
        art.artilleryCannonBall = Shot("Ball");
        art.startShootTimer = 1;
        art.shotPause = 1;
        Sensor(art.gameObject).AddComponent<GroundArtillerySensor>().gArtAi = art;
        GameObject player = Target(20, 1.5f);
        Live(art);
        // With the player at x = 20, outside the sensor, two seconds pass without a shot.
        Driver.Run(2f);
        Assert.Equal(0, Count("Ball"));
        player.transform.position = new Vector3(3, 1.5f, 0);
        // Once the player is in range, a shot comes within three frames, and the next follows
        // shotPause later.
        Driver.Steps(3);
        Assert.Equal(1, Count("Ball"));
        Assert.True(art.m_Anim.GetBool("Shoot"));
        Driver.Run(1.05f);
        Assert.Equal(2, Count("Ball"));
        player.transform.position = new Vector3(20, 1.5f, 0);
        Driver.Run(2f);
        // After the player leaves, the count drops to 0 and the two balls already fired are all
        // there are.
        Assert.Equal(0, art.playersInRange);
        Assert.Equal(2, Count("Ball"));
    }

    [Fact]
    public void EnemyCarriageDrivesAndWhileAPlayerIsInItsArenaSendsOutRidersAndFiresItsCannon()
    {
        Sounds("DefaultShot");
        // An object tagged _GM is placed before the carriage goes live.
        new GameObject("_GM").tag = "_GM";
        GameObject c = Obj("Carriage");
        var carriage = c.AddComponent<EnemyCarriage>();
        carriage.rbCarriage = c.AddComponent<Rigidbody2D>();
        carriage.rbCarriage.bodyType = RigidbodyType2D.Kinematic;
        carriage.spawnPointBrawler = c.transform;
        carriage.brawlerPrefab = Shot("Brawler").transform;
        carriage.rangerPrefab = Shot("Ranger").transform;
        carriage.spawnBrawler = carriage.spawnRanger = true;
        carriage.spawnBrawlerTimer = 2;
        carriage.spawnRangerTimer = 3;
        carriage.moveSpeed = 4;
        GameObject wheel = Scenes.Child(c, "Wheel");
        wheel.AddComponent<EnemyWheel>();
        var cannon = Scenes.Child(c, "Cannon").AddComponent<Cannon>();
        (cannon.enemyCarriage, cannon.BulletPrefab, cannon.MuzzleFlashPrefab) = (carriage, Shot("Ball"), Shot("Flash").transform);
        cannon.barrelEnd = cannon.transform;
        // The arena trigger is 20 by 4 and centred at x = 40, spanning x = 30 to 50.
        var arena = Obj("Arena", 40, 1.5f).AddComponent<BoxCollider2D>();
        (arena.size, arena.isTrigger) = (new Vector2(20, 4), true);
        arena.gameObject.AddComponent<EnemyCarriageArena>().enemyCarriage = carriage;
        Live(arena);
        GameObject player = Target(0, 1.5f);
        Live(carriage);
        Driver.Run(4f);
        // At moveSpeed 4, four seconds of driving puts the carriage at x = 16 (4 × 4).
        Assert.Equal(16, c.transform.position.x, 0);
        Assert.Equal(360 - 48, wheel.transform.eulerAngles.z, 0);
        // While the player is outside the arena, nothing is spawned or fired.
        Assert.Equal(0, Count("Brawler") + Count("Ranger") + Count("Ball"));

        player.transform.position = new Vector3(40, 1.5f, 0);
        Driver.Run(6.1f);
        // With the player in the arena for 6.1 s, brawler timer 2 gives three brawlers (near 2, 4,
        // 6 s), ranger timer 3 gives two (near 3, 6 s), and the cannon fires three balls.
        Assert.Equal(3, Count("Brawler"));
        Assert.Equal(2, Count("Ranger"));
        Assert.Equal(24, GameObject.FindGameObjectsWithTag("Brawler")[0].transform.position.x, 0);
        Assert.Equal(3, Count("Ball"));

        player.transform.position = new Vector3(0, 1.5f, 0);
        Driver.Run(7f);
        // After the player leaves, only one more brawler and one more ranger appear, and no more
        // cannon balls are fired.
        Assert.Equal((4, 3, 3), (Count("Brawler"), Count("Ranger"), Count("Ball")));
    }
}
