/*
 * Scene tests for the boss, the walking and leaping enemies and the allies. Most tests build their
 * objects in code, run the driver for set times and assert what the scripts did. The static
 * helpers build prefabs tagged with their own names, so Tagged can count spawned copies. They also
 * fill the inspector fields the scripts read and seed Random so that a script's next random pick
 * is known. Physics2D shapes several setups: solids stop dynamic bodies, triggers let them pass,
 * disabled colliders are skipped by queries and kinematic bodies move at their set velocity
 * without gravity.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Bull King, the beam robot, the sasquatches, the bee hive, the cowboy ghost and the spirit horse.
public class BossAllyTests : TestScene
{
    // Every test here runs clean: no script throws.
    public BossAllyTests() { scriptsRunClean = true; }

    /// <summary>
    /// Bit n is layer n, the same test Physics2D's queries apply with layerMask &amp; (1 &lt;&lt;
    /// layer). GroundOnly lets a walker test floor and walls without seeing anything else.
    /// </summary>
    static readonly LayerMask GroundOnly = 1 << Scenes.GroundLayer;
    /// <summary>
    /// Layer 8 is the layer Target puts its players on. Keeping the ground bit lets a solid between
    /// a script and its player block the line of sight, which the wall tests rely on.
    /// </summary>
    static readonly LayerMask SeesPlayers = (1 << Scenes.GroundLayer) | (1 << 8);
    /// <summary>
    /// The ghost ally's view: enemies plus the ground, so a wall between the ghost and an enemy
    /// holds its fire, as the recruited-ghost wall test checks.
    /// </summary>
    static readonly LayerMask SeesEnemies = (1 << Scenes.GroundLayer) | (1 << Scenes.EnemyLayer);

    // ---- scene pieces ----

    // A prefab tagged with its own name, so that its copies can be found by tag.
    static GameObject Prefab(string name)
    {
        GameObject p = Driver.Prefab(name);
        // Copies keep this tag even though their names gain "(Clone)", so a test can count what a
        // script spawned with Tagged(name).
        p.tag = name;
        return p;
    }

    /// <summary>
    /// Tests that index the result (zones[0], columns[2], skulls[Length - 1]) assume it lists
    /// copies in spawn order.
    /// </summary>
    static GameObject[] Tagged(string tag) { return GameObject.FindGameObjectsWithTag(tag); }

    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0) { return Scenes.Child(parent, name, x, y); }

    /// <summary>
    /// Named children let Plays and the attack scripts' fields find each ParticleSystem later.
    /// </summary>
    static ParticleSystem Particles(GameObject parent, string name) { return Child(parent, name).AddComponent<ParticleSystem>(); }

    /// <summary>
    /// Find returns null for a missing child, so a wrong name throws here instead of reading as not
    /// playing.
    /// </summary>
    static bool Plays(GameObject go, string child) { return go.transform.Find(child).GetComponent<ParticleSystem>().isPlaying; }

    /// <summary>
    /// The ground layer is in every mask above, so a Solid is both floor and sight blocker.
    /// </summary>
    static GameObject Solid(float x, float y, float width, float height) { return Ground(x, y, width, height, Scenes.GroundLayer); }

    // The layer masks a script's inspector holds, by field name.
    static T Masks<T>(T ai, params (string field, LayerMask mask)[] masks) where T : Component
    {
        // Fields are named as strings, so they must match the script's serialized field names
        // exactly.
        foreach (var (field, mask) in masks) Scenes.Set(ai, field, mask);
        return Live(ai);
    }

    static PublicCamera PublicCam()
    {
        GameObject camera = Obj("PublicCamera");
        var cam = camera.AddComponent<PublicCamera>();
        // Gives the camera script an Animator on its own object, so tests can read the camera's
        // animator flags.
        Scenes.Set(cam, "camAnim", camera.AddComponent<Animator>());
        return Live(cam);
    }

    // A player as the enemies look for it: tagged Player on the player layer; a trigger, so that leaping bodies pass it.
    static GameObject Target(float x, float y)
    {
        // No Rigidbody2D here: Physics2D skips a pair with no body on either side, so this player
        // only meets colliders whose object carries a body.
        var go = new GameObject("Target") { tag = "Player", layer = 8 };
        go.transform.position = new Vector3(x, y, 0);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1, 2);
        // A trigger never goes through Physics2D's Separate, so a dynamic body leaping through is
        // not pushed aside. Queries still hit it, because they include triggers.
        box.isTrigger = true;
        return go;
    }

    // The AudioManager's sounds, each with its own source (a child named as the AudioManager names them).
    static void Sounds(params string[] names)
    {
        // Creates the AudioManager on first use; later calls add to the same instance.
        if (AudioManager.instance == null) new GameObject("AudioManager").AddComponent<AudioManager>();
        // Earlier sounds are kept and new ones appended, so calling Sounds again in a test leaves
        // the earlier sources in place.
        var sounds = new List<Sound>(AudioManager.instance.sounds);
        foreach (string name in names)
        {
            // Names ending in Song are flagged as music, BossSong among them.
            var sound = new Sound { name = name, isMusic = name.EndsWith("Song") };
            // The child name carries the sound's index in the array, which keeps names unique. On
            // an empty list, BossSong, LoudStomp and WaterSlosh become Sound_0_BossSong,
            // Sound_1_LoudStomp and Sound_2_WaterSlosh, which Playing matches by their ending.
            sound.SetSource(Child(AudioManager.instance.gameObject, "Sound_" + sounds.Count + "_" + name).AddComponent<AudioSource>());
            sounds.Add(sound);
        }
        // The array is replaced whole, since an array cannot grow.
        AudioManager.instance.sounds = sounds.ToArray();
    }

    static bool Playing(string sound)
    {
        // Matches an underscore followed by the sound's name, as Sounds names its children. The
        // first match decides, and a sound that was never added reads as not playing.
        foreach (AudioSource source in AudioManager.instance.GetComponentsInChildren<AudioSource>())
            if (source.name.EndsWith("_" + sound)) return source.isPlaying;
        return false;
    }

    // 1 when the transform's right points from 'from' to 'to'.
    static float Aim(Transform t, Vector3 from, Vector3 to) { return Vector3.Dot(t.right, (to - from).normalized); }

    // The turn from the first transform's right to the second's, in whole degrees within (-180, 180].
    static float Turn(Transform from, Transform to)
    {
        // Atan2 gives each right vector's heading in radians, from -π to π.
        float a = Mathf.Atan2(from.right.y, from.right.x), b = Mathf.Atan2(to.right.y, to.right.x);
        // Adding 540 before the last modulo keeps the result positive, because C#'s % keeps the
        // dividend's sign. For -30°: -30 % 360 is -30, plus 540 is 510, % 360 is 150, minus 180
        // gives -30. For 30°: 570 % 360 is 210, minus 180 gives 30. Rounding absorbs float error
        // in the headings.
        return (float)System.Math.Round(((b - a) * Mathf.Rad2Deg % 360 + 540) % 360 - 180);
    }

    // Seeds Random so that its next Range(0, max) gives the wanted number.
    static void NextRange(int max, int wanted)
    {
        // Tries seeds from 0 upward. Range(0, max) on ints never returns max, so wanted must lie
        // in 0 to max - 1 or this loop never ends.
        for (int seed = 0; ; seed++)
        {
            Random.InitState(seed);
            // The test draw used up the seeded sequence, so the same seed is set again. The
            // script's next Range(0, max) then repeats the wanted number, but only if no other
            // Random call comes first.
            if (Random.Range(0, max) == wanted) { Random.InitState(seed); return; }
        }
    }

    // ---- the Bull King ----

    Text bossName;

    // Level1 as the lobby opens it, with what the boss looks up: its sounds, its name plate and the accordion camera.
    AccordionCamera BullKingLevel(out GameObject player)
    {
        player = StartLevel1();
        Sounds("BossSong", "LoudStomp", "WaterSlosh");
        // Kept in bossName so the arrival test can read the boss's name once it spawns.
        bossName = Scenes.Text(GameObject.Find("UIOverlay").transform.Find("BossHp").gameObject, "BossName").GetComponent<Text>();
        // The camera starts at x 0. The arrival test moves the player to x 20 so the camera
        // follows it past the spawner at x 12.
        GameObject cam = Obj("AccordionCamera", 0, 1.5f);
        var accordion = cam.AddComponent<AccordionCamera>();
        // The stomp test reads LargeScreenShaking from this Animator through the camera's
        // GetComponent<Animator>().
        Scenes.Set(accordion, "camAnim", cam.AddComponent<Animator>());
        return Live(accordion);
    }

    // The boss prefab: an enemy on the boss HP bar with its Graphic and hitboxes, the points it fires from, its attacks.
    static BullKingBossAi BullKingPrefab()
    {
        GameObject p = Prefab("BullKing");
        p.AddComponent<NetworkIdentity>();
        // Kinematic: Physics2D moves it by its velocity with no gravity, and Separate only moves
        // dynamic bodies. Its height therefore changes only by what its script sets, and the
        // arrival test finds it still at y 8.
        p.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        p.AddComponent<Animator>();
        GameObject graphic = Child(p, "Graphic");
        Child(graphic, "Body Hitbox").AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
        GameObject head = Child(graphic, "Head Hitbox", 0, 2);
        head.AddComponent<BoxCollider2D>();
        var enemy = p.AddComponent<Enemy>();
        enemy.boss = true;
        // With 1000 health, a bonk leaves 800 and the dying test's 5000 damage is far past it.
        enemy.stats.maxHealth = 1000;
        enemy.deathParticles = Driver.Prefab("DeathParticles").transform;

        var ai = p.AddComponent<BullKingBossAi>();
        ai.enemyScript = enemy; ai.graphic = graphic.transform;
        ai.headDamObj = head.AddComponent<HeadDamaged>();
        ai.headDamObj._Anim = graphic.AddComponent<Animator>();
        // These set the arrival timing. From x 16 it waits 1 s, then walks 4 units at 4 per
        // second. It should pass x 20 facing right, or x 12 facing left, about 2 s after it
        // starts.
        ai.walkTimer = 1; ai.distToWalk = 4; ai.moveSpeed = 4;
        // The point sits 3 right of and 2 above the boss; the circle laser test expects the
        // CircleLaser at its x.
        ai.bulletPoint = Child(p, "BulletPoint", 3, 2).transform;
        // Portal points sit 6 to either side and 4 up; the skull test expects its portal parented
        // to one of them.
        ai.portalPoints = new[] { Child(p, "PortalL", -6, 4).transform, Child(p, "PortalR", 6, 4).transform };
        ai.blastTelegraph = Particles(p, "BlastTelegraph");
        ai.portalTelegraph = Particles(p, "PortalTelegraph");
        ai.fireSound = Child(p, "FireSound").AddComponent<AudioSource>();
        // The arrival test expects the player's lastLandPosition to match this point, 10 behind
        // the boss, once the battle starts.
        ai.lastReset = Child(p, "LastReset", -10, 2).transform;
        ai.miniZones = new[] { Prefab("MiniZone") };
        Child(ai.miniZones[0], "EndingPoint", 30, 0);

        ai.laserBlast = Prefab("LaserColumn");
        var column = ai.laserBlast.AddComponent<BullKingAttack1>();
        foreach (string part in new[] { "water", "laserBeam", "telegraphBeam" }) Scenes.Set(column, part, Particles(ai.laserBlast, part));
        // The column's hitbox starts disabled, which Physics2D treats as absent until the column
        // enables it.
        Scenes.Set(column, "damageCollider", Hitbox(ai.laserBlast));
        Scenes.Set(column, "laserSound", ai.laserBlast.AddComponent<AudioSource>());
        Scenes.Set(column, "bubbleSound", Child(ai.laserBlast, "Bubbles").AddComponent<AudioSource>());

        GameObject c = ai.circleLaser = Prefab("CircleLaser");
        var circle = c.AddComponent<BullKingAttack2>();
        // Each field takes an array of two: telegraphs, beams and hitboxes.
        Scenes.Set(circle, "telegraph", new[] { Particles(c, "Telegraph0"), Particles(c, "Telegraph1") });
        Scenes.Set(circle, "laserBeam", new[] { Particles(c, "Beam0"), Particles(c, "Beam1") });
        Scenes.Set(circle, "damageColliders", new[] { Hitbox(Child(c, "Hit0")), Hitbox(Child(c, "Hit1")) });
        Scenes.Set(circle, "laserSound", c.AddComponent<AudioSource>());

        ai.skullPortal = Prefab("SkullPortal");
        // Needed because the dying test spawns the portal with NetworkServer.Spawn.
        ai.skullPortal.AddComponent<NetworkIdentity>();
        var portal = ai.skullPortal.AddComponent<BullKingPortal>();
        // Searches for players from the portal itself, so the skulls it fires aim at the nearest
        // player, as the skull test checks with Aim.
        portal.findClosest = ai.skullPortal.AddComponent<FindClosest>();
        portal.findClosest.findPlayer = true;
        portal.findClosest.castFromTarget = ai.skullPortal.transform;
        portal.spiritPortal = Particles(ai.skullPortal, "SpiritPortal");
        portal.skull = Prefab("Skull");
        Child(portal.skull, "SkullSprite");
        portal.skull.AddComponent<BullKingSkull>().moveSpeed = new Vector2(0.3f, 0);
        return ai;
    }

    /// <summary>
    /// An attack's damage box: a trigger, disabled so that Physics2D's queries and step pass over
    /// it until the attack turns it on. The burst test sees it on for the firing column and off for
    /// the still-telegraphing one.
    /// </summary>
    static BoxCollider2D Hitbox(GameObject go)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.enabled = false;
        return box;
    }

    // The boss as BossSpawner puts it in, its end spot far off so that it builds no mini zones.
    static BullKingBossAi Boss()
    {
        // Placed at (16, 8), where the arrival test's spawner puts it, and spawned on the server.
        BullKingBossAi boss = Object.Instantiate(BullKingPrefab(), new Vector3(16, 8, 0), Quaternion.identity);
        NetworkServer.Spawn(boss.gameObject);
        boss.nextMiniZoneSpotX = 1000;
        return boss;
    }

    [Fact]
    public void BullKingArrivesWhenTheCameraReachesItsSpawnerAndOpensTheBattle()
    {
        AccordionCamera cam = BullKingLevel(out GameObject player);
        // Started so the test can check that the boss's arrival stops it.
        AudioManager.instance.PlaySound("WildWestChineseSong");
        var spawner = Obj("BossSpawner", 12, 0).AddComponent<BossSpawner>();
        spawner.bossPrefab = BullKingPrefab().gameObject;
        spawner.spawnSpot = Obj("SpawnSpot", 16, 8).transform;
        spawner.endSpot = Obj("EndSpot", 30, 0).transform;
        Live(spawner);
        // The camera is still short of the spawner at x 12, so no boss yet.
        Driver.Run(1);
        Assert.True(BullKingBossAi.instance == null);

        player.transform.position = new Vector3(20, 1.5f, 0);   // the camera follows the player past the spawner
        // Capped at 300 steps, so a boss that never comes fails the assertion below instead of
        // hanging.
        for (int i = 0; i < 300 && BullKingBossAi.instance == null; i++) Driver.Step();
        BullKingBossAi boss = BullKingBossAi.instance;
        // The spawner removes itself after spawning, and here the camera is taken over, unlike the
        // PublicCamera case.
        Assert.True(boss != null && spawner == null && cam.hijackCamera);
        Assert.Equal(new Vector3(16, 8, 0), boss.transform.position);
        Assert.False(Playing("WildWestChineseSong"));
        Assert.Equal("Ox Head", bossName.text);
        Driver.Run(0.5f);
        // Still at x 16 after 0.5 s, because it waits walkTimer before walking.
        Assert.Equal(16, boss.transform.position.x);

        Driver.Run(2f);   // walks in after walkTimer; the battle starts distToWalk further
        Assert.True(boss.transform.position.x > 20);
        GameObject[] zones = Tagged("MiniZone");
        Assert.Equal(new[] { 50f, 100f }, new[] { zones[0].transform.position.x, zones[1].transform.position.x });
        float lead = cam.transform.position.x - boss.transform.position.x;
        Driver.Run(0.5f);
        // The camera's lead on the boss holds to three decimals over half a second, so the camera
        // moves with it.
        Assert.Equal(lead, cam.transform.position.x - boss.transform.position.x, 3);
        Assert.True(Vector2.Distance(boss.lastReset.position, player.GetComponent<PlatformerCharacter2D>().lastLandPosition) < 0.1f);

        Driver.Run(4f);   // 5 s after it set off, the boss song; its first attack is under way
        Assert.True(Playing("BossSong"));
        Animator anim = boss.GetComponent<Animator>();
        // The attack is chosen at random, so any of the three flags passes.
        Assert.True(anim.GetBool("BurstOn") || anim.GetBool("LaserOn") || anim.GetBool("PortalOn"));
    }

    [Fact]
    public void BullKingFacingLeftKeepsTheCamerasLeadOnceTheBattleStarts()
    {
        AccordionCamera cam = BullKingLevel(out _);
        // Set by hand because Boss() skips the spawner that would set it.
        cam.hijackCamera = true;
        BullKingBossAi boss = Boss();
        // A graphic turned 180° about Y faces left, so the boss walks toward smaller x.
        boss.graphic.rotation = Quaternion.Euler(0f, 180f, 0f);
        Driver.Run(2.5f);   // walks left distToWalk after walkTimer; the battle starts there
        Assert.True(boss.transform.position.x < 12);
        // The camera minus boss offset is -12 at precision 0, that is, from -12.5 to -11.5 after
        // rounding.
        Assert.Equal(-12, cam.transform.position.x - boss.transform.position.x, 0);
    }

    [Theory]
    [InlineData(0)]   // laser burst: BullKingAttack1 columns 20 apart, from 60 ahead of the camera
    [InlineData(1)]   // circle laser: a BullKingAttack2 turning at the bullet point
    [InlineData(2)]   // skull portal: BullKingSkulls fired at the nearest player
    public void BullKingAttacksAtRandomAndEachAttackRemovesItselfWhenDone(int pick)
    {
        AccordionCamera cam = BullKingLevel(out GameObject player);
        BullKingBossAi boss = Boss();
        Animator anim = boss.GetComponent<Animator>();
        // Runs to just before the first attack, which comes at 5 s.
        Driver.Run(4.9f);
        // The seed only counts if the boss's Range(0, 4) draw falls inside the next 0.2 s and
        // nothing else draws first.
        NextRange(4, pick);
        Driver.Run(0.2f);   // the first attack comes 5 s after the boss started
        if (pick == 0)
        {
            Assert.True(anim.GetBool("BurstOn"));
            Driver.Run(3.6f);
            GameObject[] columns = Tagged("LaserColumn");
            float first = columns[0].transform.position.x;
            // The first column lands 45 to 60 ahead of the camera, and the next two follow 20
            // apart.
            Assert.InRange(first - cam.transform.position.x, 45, 60);
            Assert.Equal(new[] { first + 20, first + 40, -9.22f }, new[] { columns[1].transform.position.x, columns[2].transform.position.x, columns[0].transform.position.y });
            Assert.True(Plays(columns[0], "laserBeam") && columns[0].GetComponent<BoxCollider2D>().enabled);
            // The first column is firing with its hitbox on, while the third still telegraphs with
            // its hitbox off.
            Assert.True(Plays(columns[2], "telegraphBeam") && !columns[2].GetComponent<BoxCollider2D>().enabled);
            Driver.Run(8f);
            // Destroyed objects compare equal to null, so each column has removed itself.
            Assert.All(columns, column => Assert.True(column == null));
        }
        else if (pick == 1)
        {
            Assert.True(anim.GetBool("LaserOn") && boss.blastTelegraph.isPlaying && boss.fireSound.isPlaying);
            Driver.Run(2.5f);
            GameObject circle = Assert.Single(Tagged("CircleLaser"));
            // At precision 0, the circle's x matches the bullet point's to the nearest unit.
            Assert.Equal(boss.bulletPoint.position.x, circle.transform.position.x, 0);
            // After 2.5 s the circle has turned 20 to 50 degrees from the boss's facing, either
            // way.
            Assert.InRange(Mathf.Abs(Turn(boss.transform, circle.transform)), 20, 50);
            Assert.True(Plays(circle, "Beam0") && circle.transform.Find("Hit1").GetComponent<BoxCollider2D>().enabled);
            Driver.Run(5f);
            Assert.True(circle == null);
            Assert.False(anim.GetBool("LaserOn") || boss.fireSound.isPlaying);
        }
        else
        {
            Assert.True(anim.GetBool("PortalOn") && boss.portalTelegraph.isPlaying);
            Driver.Run(2.5f);
            GameObject portal = Assert.Single(Tagged("SkullPortal"));
            Assert.Contains(portal.transform.parent, boss.portalPoints);
            GameObject[] skulls = Tagged("Skull");
            // The last tagged skull is taken as the latest one fired.
            Transform skull = skulls[skulls.Length - 1].transform;
            Assert.True(Aim(skull, skull.position, player.transform.position) > 0.99f);
            Driver.Run(2f);
            // Six skulls are fired by 4.5 s into the attack.
            Assert.Equal(6, Tagged("Skull").Length);
            Driver.Run(3f);
            Assert.True(portal == null);
        }
    }

    [Fact]
    public void BullKingAttacksVanishOnceTheBossIsDying()
    {
        BullKingLevel(out _);
        BullKingBossAi boss = Boss();
        Driver.Step();
        Object.Instantiate(boss.laserBlast);
        Object.Instantiate(boss.circleLaser).GetComponent<BullKingAttack2>().bulletPoint = boss.bulletPoint;
        // Parented to the first portal point and spawned on the server, which uses the prefab's
        // NetworkIdentity.
        NetworkServer.Spawn(Object.Instantiate(boss.skullPortal, boss.portalPoints[0]));
        Driver.Run(0.1f);
        string[] attacks = { "LaserColumn", "CircleLaser", "SkullPortal" };
        Assert.All(attacks, attack => Assert.Single(Tagged(attack)));

        // 5000 against 1000 health kills it outright.
        boss.enemyScript.DmgEnemy(5000);
        Driver.Run(0.1f);
        // Within 0.1 s of the killing blow every attack is gone; 0.3 s later the static instance
        // is cleared.
        Assert.All(attacks, attack => Assert.Empty(Tagged(attack)));
        Assert.True(boss.GetComponent<Animator>().GetBool("Dying"));
        Driver.Run(0.3f);
        Assert.True(BullKingBossAi.instance == null);
    }

    [Fact]
    public void BonkedHeadHurtsTheHeadAndHoldsTheBossForItsBonkTime()
    {
        BullKingLevel(out _);
        BullKingBossAi boss = Boss();
        // The hold should last from the bonk at 1.5 s to about 3.5 s, with the get-up after that.
        boss.bonkTime = 2;
        Rigidbody2D rb = boss.GetComponent<Rigidbody2D>();
        Animator anim = boss.GetComponent<Animator>();
        Driver.Run(1.5f);
        // By 1.5 s it has passed walkTimer and walks at moveSpeed 4.
        Assert.Equal(4, rb.velocity.x);

        boss.BonkHead();
        Driver.Run(0.1f);
        // A bonk takes 200 from 1000 health.
        Assert.Equal(1000 - 200, boss.enemyScript.curHealth);
        Assert.True(boss.headDamObj._Anim.GetBool("HeadDamaged") && anim.GetBool("Bonked"));
        Assert.Equal(0, rb.velocity.x);
        Driver.Run(2f);   // bonkTime over: getting up for bonkRecoverTime
        Assert.False(anim.GetBool("Bonked"));
        Assert.Equal(0, rb.velocity.x);
        Driver.Run(0.2f);
        // Walking again at 4 after bonkTime plus the get-up.
        Assert.Equal(4, rb.velocity.x);
    }

    [Fact]
    public void StompShakesTheCameraAndTheBossPlaysItsSloshAndFireSounds()
    {
        AccordionCamera cam = BullKingLevel(out _);
        BullKingBossAi boss = Boss();
        Driver.Step();
        boss.Stomp();
        boss.SloshSound();
        boss.FireSoundOn();
        Driver.Run(0.05f);
        Animator shake = cam.GetComponent<Animator>();
        Assert.True(Playing("LoudStomp") && Playing("WaterSlosh") && boss.fireSound.isPlaying);
        Assert.True(shake.GetBool("LargeScreenShaking"));
        boss.FireSoundOff();
        // The shake flag has cleared on its own within 0.3 s, while the fire sound stopped through
        // FireSoundOff.
        Driver.Run(0.3f);
        Assert.False(boss.fireSound.isPlaying || shake.GetBool("LargeScreenShaking"));
    }

    [Fact]
    public void BossSpawnerWaitsForThePublicCameraAndSpawnsAnyBossWithoutTakingTheCamera()
    {
        Host();
        PublicCamera cam = PublicCam();
        var spawner = Obj("BossSpawner", 5, 0).AddComponent<BossSpawner>();
        // Any prefab can be the boss: here a tagged Bandit with no boss script.
        spawner.bossPrefab = Prefab("Bandit");
        spawner.spawnSpot = Obj("SpawnSpot", 8, 2).transform;
        Live(spawner);
        Driver.Run(0.5f);
        Assert.Empty(Tagged("Bandit"));

        // Nothing spawns until the PublicCamera reaches the spawner's x.
        cam.transform.position = new Vector3(5, 0, 0);
        Driver.Run(0.5f);
        Assert.Equal(new Vector3(8, 2, 0), Assert.Single(Tagged("Bandit")).transform.position);
        Assert.True(spawner == null);
        // Spawning through a PublicCamera leaves hijackCamera off.
        Assert.False(cam.hijackCamera);
    }

    // ---- robots and sasquatches ----

    // A walking enemy (the enemy layout) on a platform topped at y 0.5: feet below it, edge checks ahead and behind
    // (the one behind off), a FindClosest for the nearest player, an active EnemyActivator.
    class Walker
    {
        /// <summary>
        /// The parts the walking scripts' Objects need, built once and handed to BeamRobot, SasGun
        /// and GuanDao.
        /// </summary>
        public readonly Enemy enemy; public readonly GameObject go; public readonly Rigidbody2D rb; public readonly Animator anim;
        public readonly Transform feet, right, left; public readonly FindClosest find; public readonly EnemyActivator activator;

        /// <summary>
        /// The enemy stands at y 1.5 with its ground check 1 below. The edge check on the side it
        /// faces away from is switched off, leaving only the one ahead to find the platform's end.
        /// </summary>
        public Walker(float x, bool facingRight)
        {
            enemy = Scenes.Enemy(x, 1.5f);
            go = enemy.gameObject;
            rb = go.GetComponent<Rigidbody2D>();
            anim = go.AddComponent<Animator>();
            feet = Child(go, "GroundCheck", 0, -1).transform;
            right = Child(go, "RightCheck", 1, 0).transform;
            left = Child(go, "LeftCheck", -1, 0).transform;
            (facingRight ? left : right).gameObject.SetActive(false);
            find = go.AddComponent<FindClosest>();
            find.findPlayer = true;
            find.castFromTarget = go.transform;
            // The beam robot test keeps its player at x 40, beyond this range, until it moves the
            // player near.
            find.sightRange = 20;
            activator = go.AddComponent<EnemyActivator>();
            // On by default; the beam robot test turns it off to show the robot stands still.
            activator.active = true;
        }
    }

    static BeamRobotAi BeamRobot(Walker w)
    {
        var ai = w.go.AddComponent<BeamRobotAi>();
        BeamRobotAi.Objects o = ai.objects;
        o.enemy = w.enemy; o.rb = w.rb; o.m_Anim = w.anim; o.m_GroundCheck = w.feet; o.rGChecker = w.right; o.lGChecker = w.left;
        GameObject head = Child(w.go, "Head", 0, 1);
        // One transform is where shots start, what is aimed and where sight is cast from.
        o.head = o.barrelStart = ai.sightLine = head.transform;
        o.barrelEnd = Child(head, "BarrelEnd", 1, 0).transform;
        o.eyeCircle1 = Particles(head, "Eye1"); o.eyeCircle2 = Particles(head, "Eye2");
        o.electricLine1 = Particles(head, "Line1"); o.electricLine2 = Particles(head, "Line2"); o.electricLine3 = Particles(head, "Line3");
        o.beamPrefab = Prefab("Beam");
        ai.gunRdy = Prefab("GunReady"); ai.shootSound = Prefab("ShootSound");
        ai.findClosest = w.find;
        ai.enemyActivator = w.activator;
        ai.moveSpeed = 3;
        // The ground layer serves both as floor and as what blocks the walk forward.
        return Masks(ai, ("m_WhatIsGround", GroundOnly), ("m_WalkForwardBlocks", GroundOnly));
    }

    [Fact]
    public void BeamRobotPatrolsItsPlatformThenAimsItsHeadAndFiresAThreeBeamSpread()
    {
        Host();
        Solid(0, 0, 12, 1);
        GameObject player = Target(40, 1.5f);
        // At x 0 facing left on a platform 12 wide.
        var walker = new Walker(0, facingRight: false);
        walker.activator.active = false;
        BeamRobotAi robot = BeamRobot(walker);
        BeamRobotAi.Objects o = robot.objects;
        Driver.Run(0.3f);
        Assert.Equal(0, robot.transform.position.x);   // stands still until its activator is on
        walker.activator.active = true;
        Driver.Run(0.5f);
        // moveSpeed 3, heading left.
        Assert.Equal(-3, o.rb.velocity.x);
        Driver.Run(2f);   // turned at the left edge
        Assert.Equal(3, o.rb.velocity.x);
        Assert.Empty(Tagged("Beam"));

        // 6 right and 4 up is √52 ≈ 7.2 away, inside sightRange 20.
        player.transform.position = robot.transform.position + new Vector3(6, 4, 0);
        Driver.Run(0.3f);
        Assert.Equal(0, o.rb.velocity.x);
        Assert.True(o.m_Anim.GetBool("Shoot"));
        Driver.Run(0.5f);   // gun up: eyes and lines light while it winds up
        Assert.True(o.eyeCircle1.isPlaying && o.electricLine1.isPlaying);
        Driver.Run(0.8f);
        // A dot of 0.999 means the head points at the player to within about 2.6°.
        Assert.True(Aim(o.head, o.head.position, player.transform.position) > 0.999f);
        GameObject[] beams = Tagged("Beam");
        // Three beams at 0, +30 and -30 degrees from the head, in the order Tagged returns them.
        Assert.Equal(new[] { 0f, 30f, -30f }, System.Array.ConvertAll(beams, beam => Turn(o.head, beam.transform)));
        Assert.False(o.eyeCircle1.isPlaying || o.electricLine1.isPlaying);
    }

    static SasquatchGun SasGun(Walker w)
    {
        var ai = w.go.AddComponent<SasquatchGun>();
        SasquatchGun.Objects o = ai.objects;
        o.enemy = w.enemy; o.rb = w.rb; o.m_Anim = w.anim; o.m_GroundCheck = w.feet; o.rGChecker = w.right; o.lGChecker = w.left;
        GameObject arm = Child(w.go, "LeftArm", 0, 1);
        ai.lArm = ai.barrelStart = ai.sightLine = arm.transform;
        ai.barrelEnd = Child(arm, "BarrelEnd", 1, 0).transform;
        ai.findClosest = w.find;
        ai.enemyActivator = w.activator;
        ai.BulletPrefab = Prefab("SasBullet");
        ai.gunRdy = Prefab("GunReady");
        ai.shootSound = Prefab("ShootSound");
        ai.moveSpeed = 3;
        return Masks(ai, ("m_WhatIsGround", GroundOnly), ("m_WalkForwardBlocks", GroundOnly));
    }

    [Fact]
    public void SasquatchGunFiresItsBurstsAtAPlayerInRange()
    {
        Host();
        Solid(0, 0, 12, 1);
        // About 5.6 from the sasquatch at (0, 1.5): √(25 + 6.25) ≈ 5.59, within sight range.
        GameObject player = Target(5, 4);
        SasquatchGun gun = SasGun(new Walker(0, facingRight: false));
        Driver.Run(1.9f);
        Assert.Empty(Tagged("SasBullet"));   // just spawned: it waits shootPause
        Driver.Run(1.5f);
        GameObject[] bullets = Tagged("SasBullet");
        // A burst is three bullets and three shoot sounds with a single gun-ready effect.
        Assert.Equal(3, bullets.Length);
        Assert.Single(Tagged("GunReady"));
        Assert.Equal(3, Tagged("ShootSound").Length);
        // The third bullet points from the barrel end toward the player.
        Assert.True(Aim(bullets[2].transform, gun.barrelEnd.position, player.transform.position) > 0.99f);
        Assert.True(gun.objects.m_Anim.GetBool("Shoot"));
        Driver.Run(2.7f);   // puts the gun away, reloads
        Assert.Equal(3, Tagged("SasBullet").Length);
        Driver.Run(1.7f);
        // A second burst brings the count to six.
        Assert.Equal(6, Tagged("SasBullet").Length);
    }

    static SasquatchWithCannonAi Cannon(float x, float otherBoundX)
    {
        GameObject go = Obj("SasquatchWithCannon", x, 1.5f);
        go.layer = Scenes.EnemyLayer;
        go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        var ai = go.AddComponent<SasquatchWithCannonAi>();
        SasquatchWithCannonAi.Objects o = ai.objects;
        // Rigidbody2D starts dynamic, so gravity acts on it and Physics2D's Separate pushes it out
        // of the ground and stops its fall.
        o.rb = go.AddComponent<Rigidbody2D>();
        // Each second of falling adds 3 × 9.81 = 29.43 to its downward speed.
        o.rb.gravityScale = 3;
        o.m_Anim = go.AddComponent<Animator>();
        o.m_GroundCheck = Child(go, "GroundCheck", 0, -1).transform;
        // Both sight line and shoot point; the test expects a ball at exactly this position.
        o.sightLine = o.shootPoint = Child(go, "Cannon", 0, 0.5f).transform;
        o.bulletPrefabs = Prefab("CannonBall");
        o.slamLight = Particles(go, "SlamLight");
        o.slamDark = Particles(go, "SlamDark");
        // From x 10 it leaps to its other bound at x -10.
        ai.otherBound = Obj("OtherBound", otherBoundX, 0).transform;
        ai.jumpPower = 15;
        return Masks(ai, ("m_WhatIsGround", GroundOnly), ("m_WhatCanSee", SeesPlayers));
    }

    [Fact]
    public void SasquatchCannonShootsAPlayerItSeesAndLeapsToItsOtherBoundWithASlam()
    {
        Sounds("SasquatchCannon", "SasquatchSlam");
        Solid(0, 0, 40, 1);
        // A wall 1 wide and 6 tall at x 5, between the player at x 0 and the sasquatch at x 10.
        // Being on the ground layer, it is in SeesPlayers and blocks sight.
        GameObject wall = Solid(5, 3, 1, 6);
        Target(0, 1.5f);
        SasquatchWithCannonAi sas = Cannon(10, -10);
        Animator anim = sas.objects.m_Anim;
        Driver.Run(1f);
        Assert.Empty(Tagged("CannonBall"));   // the player is behind a wall
        Assert.True(anim.GetBool("Idle"));

        // Object.Destroy takes effect at the frame's end, so within the next 0.1 s the sasquatch
        // sees the player and fires.
        Object.Destroy(wall);
        Driver.Run(0.1f);
        GameObject ball = Assert.Single(Tagged("CannonBall"));
        Assert.Equal(sas.objects.shootPoint.position, ball.transform.position);
        // A right vector along -x means the ball heads left, toward the player.
        Assert.True(ball.transform.right.x < -0.99f);
        Assert.True(Playing("SasquatchCannon") && !anim.GetBool("Idle"));
        Driver.Run(3.8f);
        // Still at x 10 within 0.1 about 4.9 s in, before its leap.
        Assert.Equal(10, sas.transform.position.x, 1);

        Driver.Run(3f);   // leapt at 4 or 5 s, landed with a slam, got up and shot again, now facing right
        // Landed near its other bound at -10.
        Assert.InRange(sas.transform.position.x, -11, -9);
        Assert.False(sas.atRightBound || anim.GetBool("Slamming"));
        Assert.True(sas.objects.slamLight.isPlaying && sas.objects.slamDark.isPlaying && Playing("SasquatchSlam"));
        GameObject[] balls = Tagged("CannonBall");
        Assert.Equal(2, balls.Length);
        // The second ball shares the sasquatch's rotation, now turned to face right.
        Assert.True(balls[1].transform.rotation == sas.transform.rotation);
    }

    static SasquatchGuanDao GuanDao(Walker w)
    {
        var ai = w.go.AddComponent<SasquatchGuanDao>();
        SasquatchGuanDao.Objects o = ai.objects;
        o.rb = w.rb; o.m_Anim = w.anim; o.m_GroundCheck = w.feet; o.findClosest = w.find; o.rGChecker = w.right; o.lGChecker = w.left;
        o.graphic = w.go.transform.Find("Graphic");
        o.sasSlash = Prefab("SasSlash").AddComponent<SasSlash>().transform;
        o.guanDaoParticle = Particles(w.go, "GuanDao");
        ai.moveSpeed = 3;
        // Equal min and max make the pause between slashes exactly 1 s, so the timings below are
        // fixed.
        ai.slashPauseMin = ai.slashPauseMax = 1;
        ai.slashSound = "GuanDaoSlash";
        // m_WhatCanSee includes the ground, so the wall in the hidden-player test blocks the
        // slash.
        return Masks(ai, ("m_WhatIsGround", GroundOnly), ("m_WalkForwardBlocks", GroundOnly), ("m_WhatCanSee", SeesPlayers));
    }

    [Fact]
    public void SasquatchGuanDaoPatrolsAndSlashesASasSlashWaveAtAPlayerItSees()
    {
        Host();
        Sounds("GuanDaoSlash");
        Solid(0, 0, 12, 1);
        Target(10, 1.5f);
        // At x -3 facing right, walking toward the player at x 10.
        var walker = new Walker(-3, facingRight: true);
        GuanDao(walker);
        Driver.Run(0.9f);
        Assert.Equal(3, walker.rb.velocity.x);
        Driver.Run(0.3f);   // ready after its pause: winds up
        Assert.Equal(0, walker.rb.velocity.x);
        Assert.True(walker.anim.GetBool("Attack") && Playing("GuanDaoSlash"));
        Assert.Empty(Tagged("SasSlash"));
        Driver.Run(0.7f);
        // The wave appears 0.7 s into the wind-up.
        GameObject wave = Assert.Single(Tagged("SasSlash"));
        float x = wave.transform.position.x;
        Driver.Run(0.1f);
        // It travels 1.5 to 2.5 units in 0.1 s, about 15 to 25 per second.
        Assert.InRange(wave.transform.position.x - x, 1.5f, 2.5f);
        Driver.Run(0.3f);
        // Back to walking after the slash.
        Assert.Equal(3, walker.rb.velocity.x);
    }

    [Fact]
    public void SasquatchGuanDaoTurnsAtTheEdgeAndHoldsItsSlashWhileThePlayerIsHidden()
    {
        Host();
        Sounds();
        Solid(0, 0, 12, 1);
        // A wall at x 8 hides the player at x 12 from the walker.
        Solid(8, 3, 1, 6);
        Target(12, 1.5f);
        var walker = new Walker(3, facingRight: true);
        GuanDao(walker);
        Driver.Run(1.5f);
        // It has turned at the platform's right edge and now walks left.
        Assert.Equal(-3, walker.rb.velocity.x);
        Assert.Equal(-1, walker.anim.GetInteger("MoveDir"));
        Assert.False(walker.anim.GetBool("FacingLeft"));
        Driver.Run(2f);
        // Two more seconds with the player hidden, and no slash.
        Assert.Empty(Tagged("SasSlash"));
    }

    // ---- allies ----

    // The card database the player looks up at Start, kept across the lobby's scene loads.
    static void Summons()
    {
        // Must exist before StartLevel1, because the player looks it up at Start.
        var db = new GameObject("CardDatabase") { tag = "CardDatabase" }.AddComponent<SummonDatabase>();
        // Survives the scene loads that StartLevel1 goes through.
        Object.DontDestroyOnLoad(db);
        db.beeHive = Prefab("AllyBeeHive");
        db.cowboyGhost = GhostPrefab();
    }

    static BeeHiveRecruiter Hive(float x, float y)
    {
        // Tagged so the test can see whether the world hive is still there.
        GameObject go = Obj("BeeHive", x, y);
        go.tag = "BeeHive";
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(3, 3);
        // A 3 by 3 trigger. Physics2D reports a trigger pair only when one side has a body that is
        // not static, and the hive has none, so that side is the player's.
        box.isTrigger = true;
        var recruiter = go.AddComponent<BeeHiveRecruiter>();
        recruiter.beeHive = go.AddComponent<beeHive>();
        recruiter.anim = go.AddComponent<Animator>();
        return Live(recruiter);
    }

    [Theory]
    [InlineData(7)]   // enough qi: E recruits the hive
    [InlineData(4)]   // too little: nothing happens, and the pulse stops once the player leaves
    public void BeeHiveRecruiterPulsesForANearPlayerAndEWithEnoughQiRecruitsTheHive(int qi)
    {
        // Summons runs first so the player finds the database at Start.
        Summons();
        GameObject player = StartLevel1();
        PlayerStats stats = player.GetComponent<PlayerStats>();
        stats.qi = qi;
        BeeHiveRecruiter recruiter = Hive(8, 1.5f);
        Driver.Run(0.2f);
        // The player starts away from the hive at x 8, so no pulse yet.
        Assert.False(recruiter.anim.GetBool("Pulse"));
        player.transform.position = new Vector3(8, 1.5f, 0);
        Driver.Run(0.1f);
        Assert.True(recruiter.anim.GetBool("Pulse"));

        Driver.Press(KeyCode.E);
        Driver.Run(0.1f);
        // Recruiting costs 5 qi: 7 leaves 2, while 4 is refused and stays 4.
        bool recruited = qi >= 5;
        Assert.Equal(recruited ? qi - 5 : qi, stats.qi);
        Assert.Equal(recruited, stats.allies.beeHive);
        // A recruited hive is copied under the player's Graphics child, named with "(Clone)".
        Assert.Equal(recruited, player.transform.Find("Graphics/AllyBeeHive(Clone)") != null);
        // The world hive is removed on recruiting.
        Assert.Equal(recruited ? 0 : 1, Tagged("BeeHive").Length);
        if (!recruited)
        {
            player.transform.position = new Vector3(0, 1.5f, 0);
            Driver.Run(0.1f);
            // Leaving the trigger brings playerCount back to 0 and stops the pulse.
            Assert.Equal(0, recruiter.playerCount);
            Assert.False(recruiter.anim.GetBool("Pulse"));
        }
    }

    static GameObject GhostPrefab()
    {
        GameObject p = Prefab("CowboyGhost");
        var ai = p.AddComponent<CowboyGhostAllyAi>();
        // Kinematic: it moves only at the velocity its script sets, with no gravity and no push
        // from Separate.
        ai.objects.rb = p.AddComponent<Rigidbody2D>();
        ai.objects.rb.bodyType = RigidbodyType2D.Kinematic;
        ai.objects.anim = p.AddComponent<Animator>();
        ai.objects.bulletPrefab = Prefab("GhostBullet");
        ai.objects.audio = p.AddComponent<AudioSource>();
        // Sees enemies and the ground, so a wall blocks its shots.
        Scenes.Set(ai, "m_WhatCanSee", SeesEnemies);
        return p;
    }

    [Fact]
    public void CowboyGhostRecruitedByThePlayerShootsTheNearestVisibleEnemyAndCatchesUpWithItsPlayer()
    {
        Summons();
        GameObject player = StartLevel1();
        // Recruited through the player's own method, not through AllyRecruited.
        player.GetComponent<Player>().spawnCowboyGhost();
        Driver.Run(0.1f);
        var ghost = Assert.Single(Tagged("CowboyGhost")).GetComponent<CowboyGhostAllyAi>();
        Assert.Same(player, ghost.playerFollowing);
        Transform bullet = Assert.Single(Tagged("GhostBullet")).transform;
        // Its first bullet points at an Enemy in Level1.
        Assert.True(Aim(bullet, bullet.position, Object.FindObjectOfType<Enemy>().transform.position) > 0.99f);
        Assert.True(ghost.objects.audio.isPlaying);

        player.transform.position = new Vector3(35, 1.5f, 0);
        Driver.Run(0.1f);
        // About 35 behind its player, past the sprint distance, it sprints at +20.
        Assert.Equal(20, ghost.objects.rb.velocity.x);
        Driver.Run(3.5f);
        // After 3.5 s it keeps within 9.1 of its player, on either side.
        Assert.InRange(ghost.transform.position.x - player.transform.position.x, -9.1f, 9.1f);
    }

    [Theory]
    [InlineData(8.5f, -2)]    // past maxXDist: idle speed
    [InlineData(15f, -10)]    // past maxXDistMid: mid speed
    [InlineData(-40f, 20)]    // past maxXDistSprint, on the other side: sprint speed
    [InlineData(150f, 0)]     // past maxXDistTeleport: put back within 20 of its player
    public void CowboyGhostPicksItsSpeedByDistanceAndTeleportsWhenTooFar(float dx, int speed)
    {
        // No level: a bare Target at the origin serves as the player.
        GameObject player = Target(0, 0);
        var ghost = Object.Instantiate(GhostPrefab()).GetComponent<CowboyGhostAllyAi>();
        // Gives it its player, so it moves from the first step.
        ghost.AllyRecruited(player);
        ghost.transform.position = new Vector3(dx, 0, 0);
        // One step of 0.02 s, so the velocity read is the ghost's first choice.
        Driver.Step(0.02f);
        // Speeds point toward the player: 8.5 to the right gives -2, 40 to the left gives +20. The
        // teleport case checks position instead, using 21 as slack around 20.
        if (speed != 0) Assert.Equal(speed, ghost.objects.rb.velocity.x);
        else Assert.True(Mathf.Abs(ghost.transform.position.x) <= 21 && Mathf.Abs(ghost.transform.position.y) <= 21);
    }

    [Fact]
    public void CowboyGhostWaitsToBeRecruitedAndHoldsFireAtAnEnemyBehindAWall()
    {
        GameObject player = Target(0, 1.5f);
        // An enemy at x 10, with a wall at x 5 between it and the ghost at the origin.
        Live(Scenes.Enemy(10, 1.5f));
        GameObject wall = Solid(5, 1.5f, 1, 4);
        var ghost = Object.Instantiate(GhostPrefab()).GetComponent<CowboyGhostAllyAi>();
        Driver.Run(0.5f);
        // Not yet recruited: it stays at the origin and does not shoot.
        Assert.Equal(Vector3.zero, ghost.transform.position);
        Assert.Empty(Tagged("GhostBullet"));

        ghost.AllyRecruited(player);
        Driver.Run(0.5f);
        // Recruited, but the wall blocks sight, so no bullet.
        Assert.Empty(Tagged("GhostBullet"));
        Object.Destroy(wall);
        Driver.Run(0.1f);
        Assert.Single(Tagged("GhostBullet"));
    }

    static SpiritHorsePortal HorsePortal(bool facingLeft)
    {
        GameObject go = Obj("SpiritHorsePortal", 0, 2);
        go.AddComponent<NetworkIdentity>();
        var portal = go.AddComponent<SpiritHorsePortal>();
        portal.facingLeft = facingLeft;
        // The horse should come between 0.9 s and 1.1 s.
        portal.spawnTime = 1;
        portal.horseSpot = Child(go, "HorseSpot", 0, -1).transform;
        portal.particleSys = new[] { Particles(go, "Swirl"), Particles(go, "Sparks") };
        // Playing from the start, so the test can see them stop after particleStop.
        foreach (ParticleSystem particles in portal.particleSys) particles.Play();
        GameObject horse = portal.horsePrefab = Prefab("SpiritHorse");
        // Kinematic with a trigger box: it gallops at its set velocity without falling or pushing
        // anything.
        horse.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        horse.AddComponent<BoxCollider2D>().isTrigger = true;
        horse.AddComponent<RigidBodyMover>();
        // Destroyed 3 s after it is spawned.
        horse.AddComponent<SelfDestruct>().destroyTimer = 3;
        horse.AddComponent<SpiritHorse>().anim = horse.AddComponent<Animator>();
        return Live(portal);
    }

    [Fact]
    public void SpiritHorsePortalSendsAHorseGallopingThatFadesNearItsEndAndIsGone()
    {
        Host();
        Sounds("Gallop1", "Gallop2");
        SpiritHorsePortal portal = HorsePortal(facingLeft: true);
        Driver.Run(0.9f);
        Assert.Empty(Tagged("SpiritHorse"));
        Driver.Run(0.2f);
        GameObject horse = Assert.Single(Tagged("SpiritHorse"));
        // Facing left, it gallops at -30 along x.
        Assert.Equal(new Vector2(-30, 0), horse.GetComponent<Rigidbody2D>().velocity);
        Assert.True(horse.transform.position.x < 0 && horse.transform.rotation == Quaternion.identity);

        Driver.Run(1f);   // the portal's particles stop after particleStop
        Assert.All(portal.particleSys, p => Assert.False(p.isPlaying));
        Animator anim = horse.GetComponent<SpiritHorse>().anim;
        Assert.False(anim.GetBool("HorseFade"));
        // About 2.6 s into its 3 s life it is fading and has lost its collider; at about 1.1 s it
        // was not.
        Driver.Run(1.5f);   // the last fadeDuration of its life
        Assert.True(anim.GetBool("HorseFade"));
        Assert.Null(horse.GetComponent<BoxCollider2D>());
        Driver.Run(0.5f);
        // Gone by about 3.1 s after it was spawned.
        Assert.True(horse == null);
    }

    [Fact]
    public void SpiritHorsePortalFacingRightSendsItsHorseRightAndBothGoWhenTheCameraPans()
    {
        Host();
        Sounds();
        PublicCamera cam = PublicCam();
        SpiritHorsePortal portal = HorsePortal(facingLeft: false);
        Driver.Step();
        // Facing right, the portal is turned 180° about Y by its first step.
        Assert.True(portal.transform.rotation == Quaternion.Euler(0, 180, 0));
        Driver.Run(1.2f);
        GameObject horse = Assert.Single(Tagged("SpiritHorse"));
        Assert.Equal(new Vector2(30, 0), horse.GetComponent<Rigidbody2D>().velocity);
        // The horse takes the portal's rotation and gallops at +30.
        Assert.True(horse.transform.rotation == Quaternion.Euler(0, 180, 0));

        // A panning PublicCamera removes both within 0.1 s.
        cam.panning = true;
        Driver.Run(0.1f);
        Assert.True(portal == null && horse == null);
    }
}
