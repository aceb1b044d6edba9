/*
 * Builds enemy scenes out of hand-made GameObjects and checks enemy health, death rewards, contact
 * hazards and sight. EnemyScene supplies the pieces. Rig gathers named parts into a dictionary,
 * and Wire pours them by reflection into an AI's fields and its nested "objects" fields. Ai joins
 * the two steps and keeps the dictionary in the static parts field. Cameras and Sounds create the
 * named objects the scripts look up, and Playing reads an AudioManager child's source. Each test
 * advances frames with Driver.Step, Steps or Run and then checks health, bars, rewards, sounds and
 * an empty Driver.Errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// What the enemy tests build on: the enemy prefabs' parts, a target player, cameras and sounds.
public abstract class EnemyScene : TestScene
{
    /// <summary>
    /// Short alias for the ground layer, used for GroundMask, Sight and the Ground calls in the
    /// tests.
    /// </summary>
    protected const int G = Scenes.GroundLayer;
    /// <summary>
    /// GroundMask holds only the ground bit. Sight adds bit 8, the layer Target gives players, so
    /// one mask matches both a player and any ground in between.
    /// </summary>
    protected static readonly LayerMask GroundMask = 1 << G, Sight = (1 << 8) | (1 << G);

    // A player as the enemies see it: tagged, on the Player layer, a 1x2 box on a kinematic body.
    protected static GameObject Target(float x, float y)
    {
        var p = new GameObject("Player") { tag = "Player", layer = 8 };
        p.transform.position = new Vector3(x, y, 0);
        // The 1x2 box matches the tutorial player's collider size used further down.
        p.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        // A kinematic body is not moved by gravity, so the target stays exactly where it was
        // placed.
        p.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        return p;
    }

    /// <summary>
    /// The copy is tagged with the same string it was fetched by, so Count(tag) can find it and its
    /// clones later.
    /// </summary>
    protected static GameObject Shot(string tag) { GameObject p = Driver.Prefab(tag); p.tag = tag; return p; }
    /// <summary>
    /// FindGameObjectsWithTag returns only active objects, so inactive copies are not counted.
    /// </summary>
    protected static int Count(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }
    protected static Transform Pt(GameObject parent, string name, float x = 0, float y = 0) { return Scenes.Child(parent, name, x, y).transform; }

    /// <summary>
    /// Sets up a FindClosest that looks for sighted players through Sight within 30 units, casting
    /// from the object it sits on. The range is the same as the "sightRange" part in Rig.
    /// </summary>
    protected static FindClosest Eyes(GameObject go)
    {
        var f = go.AddComponent<FindClosest>();
        f.findPlayerSighted = true;
        f.sightRange = 30;
        f.m_WhatCanSee = Sight;
        f.castFromTarget = go.transform;
        return f;
    }

    // The parts an enemy prefab hands its AI, by the field names the AIs use (their nested Objects too).
    protected static Dictionary<string, object> Rig(Enemy e, GameObject bullet)
    {
        GameObject go = e.gameObject;
        // One arm child, half a unit up, serves as lArm, sightLine, barrelStart and rForeArm. R
        // and L, one unit to each side, serve as both the reverse checks and the ground checkers.
        Transform arm = Pt(go, "Arm", 0, 0.5f), r = Pt(go, "R", 1, 0), l = Pt(go, "L", -1, 0);
        // The activator is switched on here, so AIs that read it treat the enemy as active from
        // the start.
        var act = go.AddComponent<EnemyActivator>();
        act.active = true;
        // A single ParticleSystem is handed to every dust and electricity field.
        var dust = go.AddComponent<ParticleSystem>();
        // Keys must match field names exactly. Wire skips keys no field uses and values of the
        // wrong type, so one dictionary serves every AI type. "sightRange" is a boxed int and only
        // fills an int field of that name. A null bullet fills nothing, so BulletPrefab keeps its
        // default. The hitbox lookups assume the "Graphic/Head Hitbox" and "Graphic/Body Hitbox"
        // children made by Scenes.Enemy, because Find returning null would throw on .gameObject.
        return new Dictionary<string, object>
        {
            ["enemy"] = e, ["rb"] = go.GetComponent<Rigidbody2D>(), ["m_Anim"] = go.AddComponent<Animator>(),
            ["reverseCheckR"] = r, ["reverseCheckL"] = l, ["rGChecker"] = r, ["lGChecker"] = l, ["m_GroundCheck"] = Pt(go, "Feet", 0, -1),
            ["m_WhatIsGround"] = GroundMask, ["m_WalkForwardBlocks"] = GroundMask, ["m_WhatCanSee"] = Sight, ["sightRange"] = 30,
            ["findClosest"] = Eyes(go), ["lArm"] = arm, ["sightLine"] = arm, ["barrelStart"] = arm, ["rForeArm"] = arm,
            ["barrelEnd"] = Pt(arm.gameObject, "End", 0.5f), ["BulletPrefab"] = bullet, ["shootSound"] = Driver.Prefab("Shot"),
            ["gunRdy"] = Driver.Prefab("Ready"), ["enemyActivator"] = act, ["landingDust"] = dust, ["electricity"] = dust,
            ["electricCircle"] = dust, ["electricLine"] = dust, ["headHitbox"] = e.transform.Find("Graphic/Head Hitbox").gameObject,
            ["bodyHitbox"] = e.transform.Find("Graphic/Body Hitbox").gameObject,
        };
    }

    /// <summary>
    /// Walks from the runtime type up through its base types, stopping before MonoBehaviour or
    /// object. DeclaredOnly makes each level list only its own fields, private ones included, so
    /// every field is visited once. A field whose name is a key and whose type accepts the value is
    /// set. Otherwise a field named "objects" is entered recursively, which needs its value to be
    /// non-null already.
    /// </summary>
    protected static void Wire(object target, Dictionary<string, object> parts)
    {
        for (Type t = target.GetType(); t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (parts.TryGetValue(f.Name, out object v) && f.FieldType.IsInstanceOfType(v)) f.SetValue(target, v);
                else if (f.Name == "objects") Wire(f.GetValue(target), parts);
    }

    /// <summary>
    /// Holds the dictionary from the most recent Ai call, so a test can reach the exact parts its
    /// AI was given. Each Ai call replaces it.
    /// </summary>
    protected static Dictionary<string, object> parts;

    // An enemy (Scenes.Enemy's body and hitboxes) with its AI wired to new parts; inactive until Live.
    protected static T Ai<T>(float x, float y, GameObject bullet = null) where T : Component
    {
        Enemy e = Scenes.Enemy(x, y);
        // The component is added before Rig runs, and Rig then adds the Animator, activator,
        // particles and FindClosest to the same object. Wire therefore sees every part already in
        // place.
        var ai = e.gameObject.AddComponent<T>();
        Wire(ai, parts = Rig(e, bullet));
        return ai;
    }

    // The level's PublicCamera (panning or not) and AccordionCamera, as the scripts look them up.
    protected static PublicCamera Cameras(bool panning = false)
    {
        // PublicCamera and AccordionCamera each get their own Animator in the private camAnim
        // field. Only the public one is returned; the accordion camera is left for scripts to find
        // by name.
        var pub = new GameObject("PublicCamera").AddComponent<PublicCamera>();
        Scenes.Set(pub, "camAnim", pub.gameObject.AddComponent<Animator>());
        pub.panning = panning;
        var acc = new GameObject("AccordionCamera").AddComponent<AccordionCamera>();
        Scenes.Set(acc, "camAnim", acc.gameObject.AddComponent<Animator>());
        return pub;
    }

    protected static void Sounds(params string[] names)
    {
        GameObject a = Obj("AudioManager");
        // Each Sound carries only its name. The array is set before the object is activated, so it
        // is in place by the time the manager wakes.
        a.AddComponent<AudioManager>().sounds = names.Select(n => new Sound { name = n }).ToArray();
        a.SetActive(true);
    }

    protected static bool Playing(string sound)
    {
        // Finds the AudioManager child whose name ends in "_" plus the sound name. Single throws
        // if no child matches or if more than one does.
        return AudioManager.instance.transform.Cast<Transform>().Single(t => t.name.EndsWith("_" + sound)).GetComponent<AudioSource>().isPlaying;
    }
}

/// <summary>
/// Enemy tests grouped by health and death, contact damage and sight, all built on EnemyScene's
/// helpers.
/// </summary>
public class EnemyTests : EnemyScene
{
    // ---- health and death ----

    [Fact]
    public void AnEnemyDiesThroughTheGameMaster()
    {
        PlayerStats stats = StartLevel1().GetComponent<PlayerStats>();
        Enemy enemy = GameObject.FindGameObjectWithTag("Enemy").GetComponent<Enemy>();
        enemy.qiDrop = 3;
        enemy.deathSoundName = "Swoosh";
        // Two hits of 60 make 120, which is more than the 100 health an unhurt enemy has in the
        // BossKiller test, so the second hit kills.
        enemy.DmgEnemy(60);
        enemy.DmgEnemy(60);
        // The 0.3 s lets the death play out before the enemy is checked as destroyed.
        Driver.Run(0.3f);
        Assert.True(enemy == null);
        Assert.Equal(3, stats.qi);
        GameObject ui = GameObject.Find("UIOverlay");
        Assert.Equal("Enemy Kill", ui.transform.Find("EnemyKill").GetComponent<Text>().text);
        Assert.True(ui.GetComponent<Animator>().GetBool("EnemyKilled"));
        Assert.True(Playing("Swoosh") && Playing("Money"));
        Assert.NotNull(GameObject.Find("DeathParticles(Clone)"));
        Assert.InRange(stats.statBoost.maniacTime - Time.time, 4.6f, 5f);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void DamageBreaksTheShellCountsShotsAndShowsTheBar()
    {
        Enemy enemy = Live(Scenes.Enemy(0, 0));
        // With shell set, the first hit is absorbed: health stays at 100 and the consecutive-shot
        // count stays at 0.
        enemy.shell = true;
        // Lets the enemy's first frames run before its StatusIndicator child is read.
        Driver.Steps(2);
        GameObject bar = enemy.transform.Find("StatusIndicator").gameObject;
        enemy.DmgEnemy(30);
        Assert.Equal(100, enemy.curHealth);
        Assert.Equal(0, enemy.consecuitveShots);
        enemy.DmgEnemy(30);
        // 30 + 20 takes 100 down to 50, which gives a fill of 50 / 100 = 0.5. Each of these hits
        // counts as a shot.
        enemy.DmgEnemy(20);
        Assert.Equal(50, enemy.curHealth);
        Assert.Equal(2, enemy.consecuitveShots);
        Assert.True(bar.activeSelf);
        Assert.Equal(0.5f, bar.GetComponent<StatusIndicator>().healthBar.fillAmount);
        // The bar is still shown 1.9 s after the last hit but hidden by 2.1 s, which pins its
        // display time near 2 s.
        Driver.Run(1.9f);
        Assert.True(bar.activeSelf);
        Driver.Run(0.2f);
        Assert.False(bar.activeSelf);
        // A long death time keeps the dying enemy in the scene so its state can be checked.
        Scenes.Set(enemy, "deathTime", 60f);
        enemy.DmgEnemy(50);
        // The second 50 lands on an enemy already at 0. Health is checked to stay exactly 0, and
        // the body is checked to become Static.
        enemy.DmgEnemy(50);
        Assert.True(enemy.dying && enemy.curHealth == 0);
        Assert.False(bar.activeSelf);
        Assert.Equal(RigidbodyType2D.Static, enemy.GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void ABossUsesTheOverlayBarAndFeedsABossHunter()
    {
        PlayerStats stats = StartLevel1().GetComponent<PlayerStats>();
        // With bossHunter on, killing the boss is expected to raise maxHealth to 4.
        stats.statBoost.bossHunter = true;
        Enemy boss = Scenes.Enemy(8, 1.5f);
        boss.boss = true;
        Live(boss);
        Driver.Steps(2);
        GameObject hp = GameObject.Find("UIOverlay").transform.Find("BossHp").gameObject;
        // A boss shows the overlay's BossHp bar instead of its own. 25 damage out of 100 leaves a
        // fill of 0.75.
        boss.DmgEnemy(25);
        Assert.True(hp.activeSelf);
        Assert.Equal(0.75f, hp.GetComponent<StatusIndicator>().healthBar.fillAmount);
        // The remaining 75 kills the boss, and the overlay bar is hidden again.
        boss.DmgEnemy(75);
        Assert.False(hp.activeSelf);
        Driver.Run(0.3f);
        Assert.True(boss == null);
        Assert.Equal(4, stats.maxHealth);
    }

    [Fact]
    public void BossKillerKillsHeadsOnly()
    {
        StartLevel1();
        Enemy enemy = GameObject.FindGameObjectWithTag("Enemy").GetComponent<Enemy>();
        var killer = new GameObject("BossKiller");
        // The 0.4-tall trigger spans 0.5 to 0.1 below the enemy's centre, so it touches only the
        // body and health stays at 100. Moving it one unit up reaches the head and kills.
        killer.transform.position = enemy.transform.position + new Vector3(0, -0.3f, 0);
        killer.AddComponent<BoxCollider2D>().size = new Vector2(2, 0.4f);
        killer.GetComponent<BoxCollider2D>().isTrigger = true;
        killer.AddComponent<BossKiller>();
        Driver.Run(0.5f);
        Assert.Equal(100, enemy.curHealth);
        killer.transform.position = enemy.transform.position + new Vector3(0, 1, 0);
        Driver.Run(0.5f);
        Assert.True(enemy == null);
        Assert.Empty(Driver.Errors);
    }

    // The offline tutorial: its game master, overlay, input and sounds, and the tutorial player standing on ground.
    static PlayerStatsTutorial Tutorial()
    {
        // Builds the tutorial in the current scene with no scene load, unlike FlowScenes.Tutorial.
        Sounds("Money", "PlayerDmgPang");
        new GameObject("InputManager").AddComponent<InputManager>();
        Scenes.UIOverlay();
        Live(Obj("_GM").AddComponent<GameMasterTutorial>());
        Ground(0, 0, 20, 1, G);
        GameObject p = Obj("Player", 0, 1.5f);
        p.tag = "Player";
        p.layer = 8;
        // Gravity 3 drops the player from 1.5 onto the ground block.
        p.AddComponent<Rigidbody2D>().gravityScale = 3;
        p.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var stats = p.AddComponent<PlayerStatsTutorial>();
        stats.playerAnim = p.AddComponent<Animator>();
        stats.heart = Driver.Prefab("Heart");
        stats.heart.AddComponent<Animator>();
        var particles = p.AddComponent<ParticleControllerTutorial>();
        // Enumerable.Repeat fills all eight slots with the same ParticleSystem reference.
        particles.particles = Enumerable.Repeat(p.AddComponent<ParticleSystem>(), 8).ToArray();
        particles.spawnObjects = new[] { Driver.Prefab("HitEffect") };
        stats.partController = particles;
        p.AddComponent<PlayerTutorial>().stats = stats;
        p.GetComponent<PlayerTutorial>().playerAnim = stats.playerAnim;
        var character = p.AddComponent<PlatformerCharacter2DTutorial>();
        character.stats = stats;
        character.controllerManager = p.AddComponent<ControllerManager>();
        Scenes.Set(character, "m_WhatIsGround", GroundMask);
        // Ground checks sit one unit below the centre, at the feet of the 2-tall box. Ceiling and
        // wall checks sit one unit above.
        foreach (string check in new[] { "m_GroundCheck", "m_GroundR", "m_GroundL", "m_GroundRM", "m_GroundLM" }) Scenes.Set(character, check, Pt(p, check, 0, -1));
        foreach (string check in new[] { "m_CeilingCheck", "wallCheckL", "wallCheckR", "wallCheckL2", "wallCheckR2" }) Scenes.Set(character, check, Pt(p, check, 0, 1));
        p.SetActive(true);
        return stats;
    }

    [Fact]
    public void ATutorialEnemyHurtByABodyShotDiesThroughGameMasterTutorial()
    {
        PlayerStatsTutorial stats = Tutorial();
        GameObject e = Obj("TutorialEnemy", 5, 1.5f);
        e.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        GameObject graphic = Scenes.Child(e, "Graphic"), body = Scenes.Child(graphic, "Body Hitbox");
        Scenes.Child(graphic, "Head Hitbox");
        (body.tag, body.layer) = ("EnemyBody", Scenes.EnemyLayer);
        body.AddComponent<BoxCollider2D>();
        var hurt = body.AddComponent<BodyDamaged>();
        (hurt.tutorial, hurt._Anim) = (true, graphic.AddComponent<Animator>());
        var enemy = e.AddComponent<EnemyTutorial>();
        enemy.deathParticles = Driver.Prefab("DeathParticles").transform;
        enemy.qiDrop = 2;
        var bar = Scenes.Child(e, "Bar").AddComponent<StatusIndicator>();
        bar.healthBar = bar.gameObject.AddComponent<Image>();
        Scenes.Set(enemy, "statusIndicator", bar);
        Live(enemy);
        Driver.Steps(2);
        // the tutorial revolver's bullet on the body
        var bullet = Driver.Prefab("TestBullet").AddComponent<TestBullet>();
        (bullet.bodyDmg, bullet.bodyHitEffect, bullet.bodyDmgPrefab) = (40, Driver.Prefab("HitEffect"), Driver.Prefab("DamageNumber"));
        bullet.bodyDmgPrefab.AddComponent<Text>();
        // The bullet's ground mask is set to the enemy layer so that it reacts on touching the
        // body hitbox.
        Scenes.Set(bullet, "m_WhatIsGround", (LayerMask)(1 << Scenes.EnemyLayer));
        // The shot appears half a unit left of the enemy at x 5, against its body hitbox.
        GameObject shot = UnityEngine.Object.Instantiate(bullet.gameObject, new Vector3(4.5f, 1.5f, 0), Quaternion.identity);
        Driver.Step();
        // The bullet's 40 body damage out of 100 leaves a fill of 0.6.
        Assert.Equal(0.6f, bar.healthBar.fillAmount, 3);
        Assert.True(shot == null && hurt._Anim.GetBool("BodyDamaged"));
        // 40 + 60 reaches 100 and kills. The qiDrop of 2 is then expected as the player's qi.
        enemy.DmgEnemy(60);
        Driver.Run(0.3f);
        Assert.True(enemy == null);
        Assert.Equal(2, stats.qi);
        Assert.Equal("Enemy Kill", GameObject.Find("UIOverlay").transform.Find("EnemyKill").GetComponent<Text>().text);
        Assert.True(stats.UIAnim.GetBool("EnemyKilled") && Playing("Money"));
        Assert.NotNull(GameObject.Find("DeathParticles(Clone)"));
        Assert.Empty(Driver.Errors);
    }

    // ---- contact damage ----

    [Fact]
    public void EnemyDamageTutorialHurtsThePlayer()
    {
        PlayerStatsTutorial stats = Tutorial();
        // Half a second lets the player fall and land before the spikes appear on it.
        Driver.Run(0.5f);
        var spikes = new GameObject("Spikes");
        spikes.transform.position = stats.transform.position;
        spikes.AddComponent<BoxCollider2D>().isTrigger = true;
        spikes.AddComponent<EnemyDamageTutorial>().damage = 2;
        // Only 1 health of 3 remains after a whole second. The 2 damage lands once, since a second
        // hit would leave none.
        Driver.Run(1f);
        Assert.Equal(1, stats.curHealth);
        Assert.True(Playing("PlayerDmgPang"));
        Assert.Empty(Driver.Errors);
    }

    // A trigger hazard (EnemyDamager) or a solid one (EnemyDamagerCollision) touching the player: it hurts, or drowns with resetOnHit.
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, false)]
    [InlineData(true, true)]
    [InlineData(false, true)]
    public void AnEnemyHazardHurtsOrDrownsThePlayer(bool trigger, bool drown)
    {
        GameObject player = StartLevel1();
        var stats = player.GetComponent<PlayerStats>();
        var hazard = new GameObject("Hazard");
        // The hazard sits 0.8 to the right of the player, close enough to touch it.
        hazard.transform.position = player.transform.position + new Vector3(0.8f, 0, 0);
        hazard.AddComponent<BoxCollider2D>().isTrigger = trigger;
        if (trigger) hazard.AddComponent<EnemyDamager>().resetOnHit = drown;
        else hazard.AddComponent<EnemyDamagerCollision>().resetOnHit = drown;
        Driver.Run(0.5f);
        // One hit leaves 2 health in every case. resetOnHit only decides whether drowning is set.
        Assert.Equal(2, stats.curHealth);
        Assert.Equal(drown, player.GetComponent<PlatformerCharacter2D>().drowning);
        Assert.Empty(Driver.Errors);
    }

    // ---- sight ----

    [Fact]
    public void FindClosestForgetsThePlayerAndTheEnemyItNoLongerSees()
    {
        Host();
        GameObject player = Target(5, 0);
        Enemy enemy = Live(Scenes.Enemy(-5, 0));
        // Both finders sit at the origin. The ally finder looks only for enemies, and only on the
        // enemy layer.
        FindClosest eyes = Eyes(new GameObject("Eyes")), allyEyes = Eyes(new GameObject("AllyEyes"));
        (allyEyes.findPlayerSighted, allyEyes.findEnemySighted, allyEyes.m_WhatCanSee) = (false, true, 1 << Scenes.EnemyLayer);
        Driver.Steps(2);
        Assert.True(eyes.closestPlayer == player && allyEyes.closestEnemy != null);
        // 50 units is beyond the sightRange of 30 that Eyes sets.
        player.transform.position = new Vector3(50, 0, 0);  // out of sight range
        enemy.transform.position = new Vector3(-50, 0, 0);
        Driver.Steps(2);
        Assert.True(eyes.closestPlayer == null && allyEyes.closestEnemy == null);
    }
}
