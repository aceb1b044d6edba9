/*
 * Runs the game's weapon scripts in a built scene and checks what they spawn, the damage they deal
 * and the flags they set. Each test builds level 1 or the tutorial player through TestScene
 * helpers and swaps a gun into the player's right arm with Gun. Projectile and Slug lay out the
 * projectile prefabs. The test then moves the frame loop on by pressing, holding and releasing the
 * mouse and running simulated seconds. Mark puts a Spawned component on a prefab, and that
 * component's Awake adds each copy to one static list, which Copies and Count read; the
 * constructor clears the list, because being static it would otherwise hold copies from earlier
 * tests. Damage is read back from the enemy's curHealth, which the asserts take to start at 100,
 * and from the text of the single damage number spawned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The player's weapons: guns, bullets, explosives, beams and the tutorial's weapons.
public class WeaponTests : TestScene
{
    // Every test runs clean: no script threw.
    public WeaponTests() { Spawned.all.Clear(); scriptsRunClean = true; }

    /// <summary>
    /// Builds a point on the z = 0 plane, where the 2D scene and its shots live.
    /// </summary>
    internal static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }
    /// <summary>
    /// Every wait in the tests goes through here, so the seconds in their comments are the times
    /// handed to Driver.Run.
    /// </summary>
    internal static void Run(float seconds) { Driver.Run(seconds); }
    /// <summary>
    /// Leaves button 0 down after the run; a test that needs it up calls Driver.ReleaseMouse(0), or
    /// later runs keep holding it.
    /// </summary>
    static void Hold(float seconds) { Driver.PressMouse(0); Run(seconds); }
    /// <summary>
    /// Down for exactly one step, which gives a single shot to a gun that fires on the press.
    /// </summary>
    static void Click() { Driver.PressMouse(0); Driver.Step(); Driver.ReleaseMouse(0); }

    // The mouse on the point dx, dy from the player (the main camera is orthographic, size 5).
    static void Aim(GameObject player, float dx, float dy)
    {
        // The screen centre is the camera's spot, and an orthographic size of 5 makes the screen
        // 10 units tall, so one unit is Screen.height / 10 pixels. For example, with a 600 pixel
        // high screen and the player under the camera, Aim(player, 10, 8) puts the mouse (600,
        // 480) pixels right of and above the centre.
        Driver.mousePosition = V(Screen.width / 2f, Screen.height / 2f) + (player.transform.position + V(dx, dy) - Camera.main.transform.position) * (Screen.height / 10f);
    }

    /// <summary>
    /// Aims across the same horizontal gap as the enemy, 0.4 units above the player's height.
    /// </summary>
    static void AimAtEnemy(GameObject player) { Aim(player, TheEnemy().transform.position.x - player.transform.position.x, 0.4f); }
    /// <summary>
    /// FindGameObjectWithTag returns one object, so the tests that add a second enemy read this one
    /// before adding it.
    /// </summary>
    static Enemy TheEnemy() { return GameObject.FindGameObjectWithTag("Enemy").GetComponent<Enemy>(); }
    static int Hp() { return TheEnemy().curHealth; }
    /// <summary>
    /// Starts level 1 as a side effect, so a test that calls this must not start the level again.
    /// </summary>
    static PlayerStats Stats() { return StartLevel1().GetComponent<PlayerStats>(); }
    /// <summary>
    /// Single throws unless exactly one child source has that suffix, so a mistyped sound fails the
    /// test instead of reading as silent.
    /// </summary>
    static bool Playing(string sound) { return AudioManager.instance.GetComponentsInChildren<AudioSource>().Single(s => s.name.EndsWith("_" + sound)).isPlaying; }

    // Marks a prefab so that the tests can count the copies made of it.
    internal static GameObject Mark(GameObject prefab) { prefab.AddComponent<Spawned>(); return prefab; }
    /// <summary>
    /// Unity names each copy after its prefab with "(Clone)" added, so the marked prefab itself
    /// never counts. A destroyed copy stays in the list and compares equal to null, and the tests
    /// use that to check that a shot is gone.
    /// </summary>
    internal static List<GameObject> Copies(string name) { return Spawned.all.Where(g => g.name == name + "(Clone)").ToList(); }
    internal static int Count(string name) { return Copies(name).Count; }
    /// <summary>
    /// A bare marked prefab used for damage numbers, hit effects and sounds, so its copies can be
    /// counted.
    /// </summary>
    internal static GameObject Effect(string name = "HitEffect") { return Mark(Driver.Prefab(name)); }
    /// <summary>
    /// Single throws unless exactly one damage number was spawned, so every check through Shown
    /// also checks for one hit.
    /// </summary>
    static string Shown() { return Copies("DamageNumber").Single().GetComponent<Text>().text; }

    // A projectile prefab laid out as the game's are: damage numbers, hit effects, what it hits, its homing modifier.
    static T Projectile<T>(string name) where T : MonoBehaviour
    {
        // The script comes first on the prefab, so a later GetComponent<MonoBehaviour> on it
        // returns this script.
        T script = Driver.Prefab(name).AddComponent<T>();
        // One number prefab and one effect prefab are shared by every matching field.
        GameObject number = Effect("DamageNumber"), effect = Effect();
        // Gives the number the Text component that Shown reads.
        number.AddComponent<Text>();
        // Walks from T up through each base class to MonoBehaviour. DeclaredOnly makes each level
        // list its own fields, so private fields declared in base classes are found too. Field
        // names are checked in this order: a name ending in DmgPrefab gets the number, one ending
        // in hiteffect in any case gets the effect, m_WhatIsGround gets Scenes.Solid, and a
        // HomingModifier field gets a new component on the same object.
        for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.Name.EndsWith("DmgPrefab")) f.SetValue(script, number);
                else if (f.Name.ToLower().EndsWith("hiteffect")) f.SetValue(script, effect);
                else if (f.Name == "m_WhatIsGround") f.SetValue(script, Scenes.Solid);
                else if (f.FieldType == typeof(HomingModifier)) f.SetValue(script, script.gameObject.AddComponent<HomingModifier>());
        return script;
    }

    /// <summary>
    /// Returns the box so callers can move its offset.
    /// </summary>
    internal static BoxCollider2D Trigger(GameObject go, float w = 1, float h = 1)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = true;
        return box;
    }

    // A gun in the player's hand in place of the revolver, as the gun prefabs are laid out.
    static T Gun<T>(GameObject player, string bulletField, object bullets, string shot = "moveTrail") where T : MonoBehaviour
    {
        // The revolver sits as the first child of this arm in level 1's player.
        Transform arm = player.transform.Find("Graphics/body/RightArm");
        Object.Destroy(arm.GetChild(0).gameObject);
        // Object.Destroy only takes effect at the end of the frame, so this step removes the
        // revolver before the new gun can answer the mouse.
        Driver.Step();
        GameObject go = Scenes.Obj(typeof(T).Name);
        go.transform.SetParent(arm, false);
        go.transform.localPosition = V(0.5f, 0);
        T gun = go.AddComponent<T>();
        Scenes.Set(gun, "m_Anim", go.AddComponent<Animator>());
        // The gun and the arm's GunRotation get the same transform, so the arm aims from the new
        // gun's barrel.
        Scenes.Set(gun, "barrelStart", arm.GetComponent<GunRotation>().barrelStart = Scenes.Child(go, "BarrelStart").transform);
        // Type.GetField with no flags finds only public fields, so a firePoint is added only where
        // the gun declares a public one.
        if (typeof(T).GetField("firePoint") != null) Scenes.Set(gun, "firePoint", Scenes.Child(go, "FirePoint", 0.5f, 0).transform);
        if (typeof(T).GetField("bulletCalculator") != null) Scenes.Set(gun, "bulletCalculator", Scenes.Add<BulletCalculator>(go));
        // Switches on the BulletCalculator field named by shot: moveTrail by default, or the flag
        // for an explosive, phase, beam or instrument shot.
        if (go.GetComponent<BulletCalculator>() != null) Scenes.Set(go.GetComponent<BulletCalculator>(), shot, true);
        // bullets may be an array, as for the launcher that cycles several tile prefabs.
        Scenes.Set(gun, bulletField, bullets);
        return gun;
    }

    // The reload bar the arm holds for guns with a cool-down display.
    static GameObject ReloadBar(GameObject player)
    {
        // The bar is a child of the arm, and the ReloaderScript on the arm is linked to it.
        GameObject arm = player.transform.Find("Graphics/body/RightArm").gameObject, bar = Scenes.Child(arm, "ReloadBar");
        Scenes.Set(arm.AddComponent<ReloaderScript>(), "reloadBar", bar.AddComponent<Slider>());
        Scenes.Set(arm.GetComponent<ReloaderScript>(), "reloadGO", bar);
        // Starts hidden, so a test can see from activeSelf that a shot brought it up.
        bar.SetActive(false);
        return bar;
    }

    // The level's camera that shakes: an AccordionCamera, or a Camera2DFollow named "Camera".
    static Animator ShakingCamera<T>() where T : MonoBehaviour
    {
        // Camera2DFollow gets the name "Camera" and AccordionCamera gets its own name.
        GameObject go = Scenes.Obj(typeof(T) == typeof(Camera2DFollow) ? "Camera" : "AccordionCamera");
        // camAnim is the Animator from which the tests read the shake flags.
        Scenes.Set(go.AddComponent<T>(), "camAnim", go.AddComponent<Animator>());
        // Activated only after both components are set up.
        go.SetActive(true);
        return go.GetComponent<Animator>();
    }

    // A bullet fired as the guns fire them.
    static MoveTrail Fire(GameObject prefab, Vector3 at, float angle, PlayerStats stats, bool local = true)
    {
        // Angle 0 flies right and -90 flies down, as Shoot uses them for body and head shots.
        var bullet = Object.Instantiate(prefab, at, Quaternion.Euler(0, 0, angle)).GetComponent<MoveTrail>();
        bullet.stats = stats;
        // local false stands for a shot from another machine; the tests expect such a shot to show
        // a number but deal no damage.
        bullet.local = local;
        return bullet;
    }

    // ---- bullet guns ----

    [Fact]
    public void RevolverFiresWhileShootIsHeld()
    {
        // The recoil of 1000 is large enough that one shot pushes the player more than 0.1 units
        // within 0.1 s.
        var player = StartLevel1();
        Animator shake = ShakingCamera<AccordionCamera>();
        var revolver = player.GetComponentInChildren<Revolver>();
        revolver.smallShake = true; revolver.recoil = 1000;
        Mark(revolver.BulletPrefab);
        // Aiming up and to the right, so the recoil pushes the player left.
        Aim(player, 10, 8);
        float x = player.transform.position.x;
        Hold(0.1f);
        // Awake adds copies in the order they are made, so index 0 is the first shot.
        MoveTrail first = Copies("Bullet")[0].GetComponent<MoveTrail>();
        Assert.True(shake.GetBool("SmallScreenShaking") && Playing("Revolver") && player.transform.position.x < x - 0.1f);
        Assert.True(first.local && first.groundShot && first.stats == player.GetComponent<PlayerStats>());
        Run(1.9f); // 1 / (fireRateChanger 5 x fireRate 0.25) = 0.8 s: shots at 0, 0.8 and 1.6 s
        Driver.ReleaseMouse(0);
        // The second after the release must add no shot.
        Run(1f);
        Assert.Equal(3, Count("Bullet"));
        player.transform.position += V(0, 10); // BulletCalculator marks a shot from the air
        // Gives the raised player a moment before the next shot is fired.
        Run(0.1f);
        Hold(0.1f);
        // Index 3 is the fourth shot, the one fired from the air.
        Assert.True(Copies("Bullet")[3].GetComponent<MoveTrail>().airShot && !Copies("Bullet")[3].GetComponent<MoveTrail>().groundShot);
    }

    /// <summary>
    /// Five shots land at 0, 0.2, 0.4, 0.6 and 0.8 s of the hold, and their angles must differ
    /// while staying within the reduced recoil.
    /// </summary>
    [Fact]
    public void TommygunSpreadsLessTheRecoilReduction()
    {
        var player = StartLevel1();
        Live(Gun<Tommygun>(player, "BulletPrefab", Mark(Scenes.BulletPrefab()))).recoil = 20;
        player.GetComponent<PlayerStats>().statBoost.recoilReduction = 0.5f;
        Aim(player, 10, 8);
        Run(0.1f);
        Hold(0.9f); // 1 / (5 x 1) = 0.2 s apart
        float[] angles = Copies("Bullet").Select(b => b.transform.eulerAngles.z).ToArray();
        // More than one distinct angle shows that the recoil is random.
        Assert.True(angles.Length == 5 && angles.Distinct().Count() > 1);
        Assert.InRange(angles.Max() - angles.Min(), 0.1f, 20); // random in +-recoil 20 x (1 - 0.5)
    }

    /// <summary>
    /// A hold of 0.02 s only plays the ready sound. The shot and its sound come after the 0.5 s
    /// delay, and the reload bar shows with them.
    /// </summary>
    [Fact]
    public void WinchesterReadiesThenShootsAndReloads()
    {
        var player = StartLevel1();
        // The bar must exist before the gun goes in.
        GameObject bar = ReloadBar(player);
        var gun = Live(Gun<Winchester>(player, "BulletPrefab", Mark(Scenes.BulletPrefab())));
        gun.gunReadySound = Effect("ReadySound"); gun.shootSound = Effect("ShootSound");
        Aim(player, 10, 8);
        Hold(0.02f);
        Assert.True(Count("ReadySound") == 1 && Count("Bullet") == 0);
        Run(0.6f); // shootDelay 0.5 s
        Assert.True(Count("ShootSound") == 1 && Count("Bullet") == 1 && bar.activeSelf);
    }

    /// <summary>
    /// All nine pellets come from one press and are spaced evenly over the reduced spread.
    /// </summary>
    [Fact]
    public void ShotgunFiresNinePelletsLessTheSpreadReduction()
    {
        var player = StartLevel1();
        Live(Gun<Shotgun>(player, "ShotgunBulletPrefab", Mark(Scenes.BulletPrefab()))).spread = 20;
        player.GetComponent<PlayerStats>().statBoost.spreadReduction = 0.5f;
        Aim(player, 10, 0);
        Run(0.1f);
        Hold(0.1f);
        // Maps each angle into [-180, 180), so a pellet just below 0 does not wrap round near 360
        // and spoil the min and max. For example, 355 gives (535 % 360) - 180 = -5.
        float[] angles = Copies("Bullet").Select(b => (b.transform.eulerAngles.z + 180) % 360 - 180).OrderBy(a => a).ToArray();
        Assert.Equal(9, angles.Length);
        Assert.Equal(20f, angles[8] - angles[0], 2); // +-spread x (1 - spreadReduction), in quarters
        // Nine pellets over a width of 20 leave eight equal gaps: 20 / 8 = 2.5.
        Assert.Equal(2.5f, angles[1] - angles[0], 2);
    }

    [Fact]
    public void ThrowingKnifeIsThrownWhenAvailable()
    {
        var player = StartLevel1();
        var gun = Live(Gun<ThrowingKnife>(player, "BulletPrefab", Mark(Scenes.BulletPrefab())));
        gun.fireRate = 0.1f; gun.soundToPlay = "Swoosh";
        Aim(player, 10, 8);
        // One frame lets the gun show the knife as ready before the throw.
        Driver.Step();
        Assert.True(gun.m_Anim.GetBool("KnifeAvailable"));
        Hold(0.5f);
        Assert.True(!gun.m_Anim.GetBool("KnifeAvailable") && gun.m_Anim.GetBool("ThrowKnife") && Playing("Swoosh") && Count("Bullet") == 1);
    }

    /// <summary>
    /// Shots at 0, 0.2, 0.4 and 0.6 s, from 1 / (5 x fireRate 1), run through the three tiles and
    /// back to the first. This holds with and without an AudioManager.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MaJiangLauncherCyclesItsTileBullets(bool audio)
    {
        var player = StartLevel1();
        if (!audio) AudioManager.instance = null;   // a scene without one
        // Three bullet prefabs with different names, so the order of the clones shows which one
        // each shot used.
        GameObject[] tiles = Enumerable.Range(0, 3).Select(i => { GameObject t = Mark(Scenes.BulletPrefab()); t.name = "Tile" + i; return t; }).ToArray();
        var gun = Live(Gun<MaJiangLauncher>(player, "BulletPrefabs", tiles));
        (gun.fireRate, gun.soundToPlay) = (1, "Shot");
        Aim(player, 10, 8);
        Hold(0.7f);
        // Spawned.all keeps the order of creation, so this sequence is the firing order.
        Assert.Equal("Tile0 Tile1 Tile2 Tile0".Split(' ').Select(n => n + "(Clone)"), Spawned.all.Select(g => g.name).Where(n => n.StartsWith("Tile")));
    }

    /// <summary>
    /// One click must drop a bullet at the gun's x from high above, shake the camera and show the
    /// cool-down count on the first display.
    /// </summary>
    [Fact]
    public void SpawnerWeaponDropsBulletsFromAbove()
    {
        var player = StartLevel1();
        Animator shake = ShakingCamera<Camera2DFollow>();
        GameObject ui = Scenes.Obj("WeaponUICoolDown"), countdown = Scenes.Text(ui, "CoolDown"), copy = Scenes.Obj("Copy");
        ui.AddComponent<WeaponUICoolDown>().coolDown = countdown;
        copy.AddComponent<WeaponUICoolDown>().coolDown = Scenes.Text(copy, "CoolDown");
        ui.SetActive(true);
        copy.SetActive(true); // a second display goes; the first stays the one that counts down
        var gun = Live(Gun<SpawnerWeapon>(player, "BulletPrefab", Mark(Scenes.BulletPrefab())));
        // Turns on both the cool-down display and the medium shake for this gun.
        gun.coolDownDisplay = gun.medShake = true;
        Click();
        Run(0.1f);
        Vector3 at = Copies("Bullet").Single().transform.position;
        Assert.True(Math.Abs(at.x - gun.transform.position.x) < 1e-3f && at.y > 50 && at.y < 59 && shake.GetBool("MedScreenShaking")); // from spawnHeight 60
        Assert.True(countdown.activeSelf && countdown.GetComponent<Text>().text == "1");
    }

    [Fact]
    public void PhaseGunFiresHomingPhaseBullets()
    {
        var player = StartLevel1();
        // phaseBullet is the BulletCalculator flag switched on for this gun's shots.
        Live(Gun<PhaseGun>(player, "BulletPrefab", Mark(Projectile<PhaseBullet>("Phase").gameObject), "phaseBullet"));
        Aim(player, 10, 8);
        Click();
        PhaseBullet shot = Copies("Phase").Single().GetComponent<PhaseBullet>();
        Assert.True(shot.homingModifier.homing && shot.local && shot.groundShot);
    }

    // ---- bullet hits ----

    [Fact]
    public void RevolverBulletHitsTheEnemy()
    {
        var player = StartLevel1();
        // The revolver's own prefab and the number and effect prefabs it holds are marked, so
        // their copies can be counted.
        MoveTrail prefab = Mark(player.GetComponentInChildren<Revolver>().BulletPrefab).GetComponent<MoveTrail>();
        Mark(prefab.bodyDmgPrefab);
        Mark(prefab.bodyHitEffect);
        AimAtEnemy(player);
        Click();
        Run(0.5f);
        Assert.Equal(90, Hp()); // damage 10 x bodyShotBoost 1
        // The bullet is destroyed by the hit, and the enemy's firstShot is cleared by it.
        Assert.True(Shown() == "10" && Count("HitEffect") == 1 && Copies("Bullet")[0] == null && !TheEnemy().firstShot);
    }

    // A bullet flies into the enemy's body from the left or into its head from above, from close by or from afar.
    static MoveTrail Shoot(PlayerStats stats, string part, float distance = 0, bool local = true, GameObject prefab = null)
    {
        // A body shot starts 1 + distance units left of the enemy and flies right. A head shot
        // starts 1.6 + distance above it and flies down.
        bool body = part == "Body";
        return Fire(prefab ?? Scenes.BulletPrefab(), TheEnemy().transform.position + (body ? V(-1 - distance, 0) : V(0, 1.6f + distance)), body ? 0 : -90, stats, local);
    }

    /// <summary>
    /// Each row names a card, the part hit, whether it is an air shot, the distance and the damage
    /// expected; the optional last value is local.
    /// </summary>
    [Theory]
    [InlineData(null, "Body", false, 0, 10)]
    [InlineData(null, "Head", false, 0, 20)] // headShotBoost 2
    [InlineData(null, "Head", false, 0, 20, false)] // shown, but another machine's bullet deals nothing
    [InlineData("Draw!!! Card", "Body", false, 0, 15)] // +5 for the enemy's first shot (then no more)
    [InlineData("Renegade Card", "Body", false, 0, 13)] // + the enemy's 3 hits before
    [InlineData("Maniac!! Card", "Body", false, 0, 15)] // +5 for 5 s after a kill
    [InlineData("AirSlinger Card", "Body", true, 0, 14)] // x (1 + 0.4) from the air
    [InlineData("GroundSlinger Card", "Head", false, 0, 23)] // x (2 + 0.3) from the ground
    [InlineData("ViciousHeart Card", "Body", false, 0, 13)] // x (1 + maxHealth 3 x 0.1)
    [InlineData("CQCKing Card", "Body", false, 0, 15)] // damage + 5 close by
    [InlineData("CQCKing Card", "Head", false, 30, 20)] // ... lost after half the bullet's life
    public void BulletDamageCarriesTheBoosts(string card, string part, bool air, float distance, int expected, bool local = true)
    {
        PlayerStats stats = Stats();
        if (card != null) stats.BuffStat(card);
        // Puts the end of the maniac window 5 s ahead, so the Maniac card counts the shot as
        // within its time after a kill.
        stats.statBoost.maniacTime = Time.time + 5;
        // Three earlier hits on the enemy, which the Renegade card adds to the damage.
        TheEnemy().consecuitveShots = 3;
        Run(0.05f);
        MoveTrail bullet = Shoot(stats, part, distance, local);
        Mark(bullet.bodyDmgPrefab);
        // No gun fired this bullet, so its air and ground flags are set by hand.
        bullet.airShot = air; bullet.groundShot = !air;
        Run(1f);
        // A shot that is not local shows its number but leaves health at 100.
        Assert.True(Hp() == 100 - (local ? expected : 0) && Shown() == expected.ToString() && !TheEnemy().firstShot);
        Assert.True(TheEnemy().GetComponentInChildren<Animator>().GetBool(part + "Damaged"));
    }

    internal static GameObject Tagged(string tag, float x, float y, float w = 1, float h = 1)
    {
        // A box on the ground layer; the tag is what tells the bullet scripts what they hit.
        GameObject go = Ground(x, y, w, h, Scenes.GroundLayer);
        go.tag = tag;
        return go;
    }

    static PickupHolder Holder(float x, float y)
    {
        var holder = Tagged("PickupHolder", x, y).AddComponent<PickupHolder>();
        (holder.particleSpawner = Scenes.Child(holder.gameObject, "Particles").AddComponent<ParticleSpawner>()).enabled = false;
        return holder;
    }

    /// <summary>
    /// Three bullets flying right from x = -13, at heights 10, 20 and 30, meet a rope, water and a
    /// pickup holder.
    /// </summary>
    [Fact]
    public void BulletsSnapRopesSplashAndBreakHolders()
    {
        PlayerStats stats = Stats();
        var block = Scenes.Obj("HangingBlock").AddComponent<HangingBlock>();
        (block.rb = block.gameObject.AddComponent<Rigidbody2D>()).bodyType = RigidbodyType2D.Kinematic;
        var rope = Tagged("Rope", -10, 10, 0.2f, 2).AddComponent<ShootableRope>();
        rope.hangingBlock = block;
        Tagged("Water", -10, 20, 4).AddComponent<WaterDamager>().splashPrefab = Effect("Splash");
        PickupHolder holder = Holder(-10, 30);
        // One bullet per target height, all fired to the right.
        MoveTrail[] bullets = new[] { 10, 20, 30 }.Select(y => Fire(Scenes.BulletPrefab(), V(-13, y), 0, stats)).ToArray();
        Run(0.2f);
        Assert.True(rope == null && block.rb.bodyType == RigidbodyType2D.Dynamic && bullets[0] != null); // flies on through the rope
        // Water and the holder both stop their bullets; the water spawns one splash.
        Assert.True(Count("Splash") == 1 && bullets[1] == null && bullets[2] == null && holder.particleSpawner.enabled);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PadPlayersBulletsHomeOnAHead(bool pad)
    {
        var player = StartLevel1();
        TheEnemy().transform.position = V(6, 4); // above the straight line of fire
        // A 12 x 12 trigger on the bullet acts as its sight, wide enough to take in the raised
        // head.
        Trigger(Mark(player.GetComponentInChildren<Revolver>().BulletPrefab), 12, 12); // the bullet's sight
        // Controller number 1 reads the pad and 0 the mouse.
        player.GetComponent<ShootCheck>().controllerManager.controllerNumber = pad ? 1 : 0;
        // Stick and trigger are set in both cases, so only the controller number makes the
        // difference.
        GamePad.SetRightStick(PlayerIndex.One, new Vector2(1, 0));
        GamePad.SetAxis(PlayerIndex.One, CAxis.RT, 1);
        Aim(player, 10, 0.5f);
        Hold(0.1f);
        // Only the pad player's bullet homes, and only a homing bullet reaches the raised enemy.
        Assert.Equal(pad, Copies("Bullet")[0].GetComponent<HomingModifier>().homing);
        Run(0.5f);
        Assert.Equal(pad, Hp() < 100);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LoadedBulletsBurstIntoMiniBulletsWithTheStats(bool shotgunSlug)
    {
        PlayerStats stats = Stats();
        stats.BuffStat("LoadedBullets Card");
        // A plain bullet is fired as the guns fire one; the slug is placed directly, left of the
        // enemy.
        GameObject mini = Mark(Scenes.BulletPrefab()), bullet = shotgunSlug ? Projectile<MoveTrailShotgun>("Slug").gameObject : Scenes.BulletPrefab();
        mini.name = "Mini";
        mini.GetComponent<MoveTrail>().miniBullet = true;
        Mark(mini.GetComponent<MoveTrail>().bodyDmgPrefab);
        // Sets miniBullets on the first MonoBehaviour, which is the bullet script because it is
        // added first.
        Scenes.Set(bullet.GetComponent<MonoBehaviour>(), "miniBullets", mini);
        if (shotgunSlug) Object.Instantiate(bullet, TheEnemy().transform.position - V(1, 0), Quaternion.identity);
        else Shoot(stats, "Body", prefab: bullet);
        Run(0.3f);
        int hits = Copies("DamageNumber").Count(n => n.GetComponent<Text>().text == "3"); // 10 x 0.25 a mini-bullet
        // Eight mini-bullets come out, and at least one of them hits.
        Assert.True(Count("Mini") == 8 && hits > 0);
        // The main hit deals 10 and each mini hit deals 3. For example, two mini hits give 100 -
        // 10 - 6 = 84.
        Assert.Equal(100 - 10 - 3 * hits, Hp());
    }

    // ---- fixed-damage projectiles ----

    [Fact]
    public void TestShooterFiresTestBulletsAtTheMouse()
    {
        // A new camera sits at the world origin, which is why the mouse below needs no camera
        // offset.
        Live(new GameObject("Main Camera").AddComponent<Camera>());
        Enemy enemy = Live(Scenes.Enemy(6, 1.5f));
        // The shooter stands above the enemy, which is at x 6.
        var shooter = Obj("TestShooter", 6, 9).AddComponent<TestShooter>();
        var bullet = Projectile<TestBullet>("TestBullet");
        bullet.headshotDmg = 30;
        shooter.testBulletPrefab = Mark(bullet.gameObject);
        Live(shooter);
        // The head hitbox's world position scaled to pixels and put round the screen centre, as in
        // Aim.
        Driver.mousePosition = V(Screen.width / 2f, Screen.height / 2f) + enemy.transform.Find("Graphic/Head Hitbox").position * (Screen.height / 10f);
        // One frame for the shooter to read the mouse before the button goes down.
        Driver.Step();
        Hold(0.5f);
        // One bullet gone, 100 - 30 = 70 health left, and 30 shown.
        Assert.True(Copies("TestBullet").Single() == null && enemy.curHealth == 70 && Shown() == "30");
    }

    // The fixed-damage projectiles as their prefabs are laid out.
    static GameObject Slug(string kind)
    {
        switch (kind)
        {
            case "MoveTrailShotgun": return Projectile<MoveTrailShotgun>(kind).gameObject;
            case "ThrowingKnifeMoveTrail":
                var knife = Projectile<ThrowingKnifeMoveTrail>(kind);
                knife.knifeSprite = Scenes.Child(knife.gameObject, "Sprite").transform;
                return knife.gameObject;
            case "ChargeLaserGunMoveTrail":
                var laser = Projectile<ChargeLaserGunMoveTrail>(kind);
                laser.colliderRadiusSize = 0.5f;
                // Each public field of Beams gets a child transform named after the field.
                foreach (FieldInfo f in typeof(ChargeLaserGunMoveTrail.Beams).GetFields()) f.SetValue(laser.beams, Scenes.Child(laser.gameObject, f.Name).transform);
                return laser.gameObject;
            default:
                var test = Projectile<TestBullet>(kind);
                // This bullet deals its own fixed values and not the stat-based damage.
                test.bodyDmg = 7; test.headshotDmg = 14;
                return test.gameObject;
        }
    }

    [Theory]
    [InlineData("MoveTrailShotgun", "Body", 10)] // damage 10 x dmgModifier 1
    [InlineData("MoveTrailShotgun", "Head", 20)] // ... x headShotBoost 2
    [InlineData("ThrowingKnifeMoveTrail", "Body", 10)]
    [InlineData("ThrowingKnifeMoveTrail", "Head", 20)]
    [InlineData("ChargeLaserGunMoveTrail", "Body", 10)]
    [InlineData("ChargeLaserGunMoveTrail", "Head", 20)]
    [InlineData("TestBullet", "Body", 7)] // its own inspector values
    [InlineData("TestBullet", "Head", 14)]
    public void FixedDamageShotsHitHeadsAndBodies(string kind, string part, int expected)
    {
        StartLevel1();
        bool body = part == "Body";
        // A body shot starts 1 unit left and 0.3 below the enemy's origin and flies right. A head
        // shot starts 1.6 above and flies down.
        GameObject shot = Object.Instantiate(Slug(kind), TheEnemy().transform.position + (body ? V(-1, -0.3f) : V(0, 1.6f)), Quaternion.Euler(0, 0, body ? 0 : -90));
        Run(0.2f);
        // One hit, the matching number shown, and the projectile destroyed.
        Assert.True(Hp() == 100 - expected && Shown() == expected.ToString() && shot == null);
    }

    // A building: a tilemap full of tiles, with a block's health, on the ground layer.
    internal static Tilemap Building(float x, float y)
    {
        // The object's origin, which is tile cell (0, 0), is at the bottom-left corner, 6.5 units
        // below and left of x, y. The offset below moves the 13 x 13 box back so that it is
        // centred on x, y.
        GameObject go = Tagged("Building", x - 6.5f, y - 6.5f, 13, 13);
        go.AddComponent<BlockHealth>();
        go.GetComponent<BoxCollider2D>().offset = new Vector2(6.5f, 6.5f);
        var map = go.AddComponent<Tilemap>();
        var tile = ScriptableObject.CreateInstance<Tile>();
        // Fills cells -3 to 15 on both axes, 19 x 19 = 361 tiles, a border past the box.
        for (int i = -3; i < 16; i++) for (int j = -3; j < 16; j++) map.SetTile(new Vector3Int(i, j, 0), tile);
        return map;
    }

    // The cells gone from the building: how many, and how wide and high the hole is.
    internal static int[] Hole(Tilemap map)
    {
        var gone = new List<Vector3Int>();
        // Scans the same 19 x 19 range as Building.
        for (int i = -3; i < 16; i++) for (int j = -3; j < 16; j++) if (!map.HasTile(new Vector3Int(i, j, 0))) gone.Add(new Vector3Int(i, j, 0));
        // Max and Min throw on an empty list, so this is only called after a hit. A 3 x 3 hole
        // gives {9, 3, 3}.
        return new[] { gone.Count, gone.Max(c => c.x) - gone.Min(c => c.x) + 1, gone.Max(c => c.y) - gone.Min(c => c.y) + 1 };
    }

    [Theory]
    [InlineData("MoveTrailShotgun")]
    [InlineData("ChargeLaserGunMoveTrail")]
    [InlineData("TestBullet")]
    public void FixedDamageShotsBreakBuildings(string kind)
    {
        StartLevel1();
        Tilemap map = Building(-20, 10);
        // The shot starts 10 units left of the building's centre, flying right.
        GameObject shot = Object.Instantiate(Slug(kind), V(-30, 10), Quaternion.identity);
        Run(0.5f);
        Assert.True(shot == null && map.GetComponent<BlockHealth>().health == 2);
        Assert.Equal(new[] { 9, 3, 3 }, Hole(map));
    }

    // A shot in two blocks at once stops at the first: one hit effect (a rocket: one explosion).
    [Theory]
    [InlineData("Bullet")]
    [InlineData("MoveTrailShotgun")]
    [InlineData("ChargeLaserGunMoveTrail")]
    [InlineData("Rocket")]
    public void ShotsStopAtTheFirstOfTwoBlocks(string kind)
    {
        PlayerStats stats = Stats();
        // Two blocks on exactly the same spot, so the shot touches both at once.
        Tagged("PhysicsBlock", -20, 10);
        Tagged("PhysicsBlock", -20, 10);
        GameObject shot = Object.Instantiate(kind == "Bullet" ? Scenes.BulletPrefab() : kind == "Rocket" ? Rocket().gameObject : Slug(kind), V(-20, 10), Quaternion.identity);
        // Plain bullets need the player's stats, and their obstacle effect is the one counted.
        if (kind == "Bullet") { shot.GetComponent<MoveTrail>().stats = stats; Mark(shot.GetComponent<MoveTrail>().obstacleHitEffect); }
        if (kind == "Rocket") shot.GetComponent<ExplosiveMoveTrail>().stats = stats;
        Run(0.1f);
        // Rockets are counted by their explosion, other shots by their hit effect.
        Assert.Equal(1, Count(kind == "Rocket" ? "Explosion" : "HitEffect"));
    }

    // ---- explosives ----

    // A rocket whose explosion is a trigger box with the player's explosive damager.
    static ExplosiveMoveTrail Rocket()
    {
        var rocket = Projectile<ExplosiveMoveTrail>("Rocket");
        GameObject blast = rocket.hitEffect = Mark(Projectile<PlayerExplosiveDamager>("Explosion").gameObject);
        // The kinematic body lets the explosion's trigger report the static colliders it overlaps.
        blast.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // A 3 x 3 blast area.
        Trigger(blast, 3, 3);
        return rocket;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RocketsBlowUpOnTheEnemy(bool rpg)
    {
        var player = StartLevel1();
        GameObject bar = ReloadBar(player), rocket = Mark(Rocket().gameObject);
        // The cast gives both branches of the conditional one type.
        Live(rpg ? Gun<RPG>(player, "BulletPrefab", rocket, "explosiveMoveTrail") : (MonoBehaviour)Gun<GrenadeLauncher>(player, "BulletPrefab", rocket, "explosiveMoveTrail"));
        AimAtEnemy(player);
        Click();
        Assert.True(Copies("Rocket")[0].GetComponent<ExplosiveMoveTrail>().groundShot);
        Run(0.5f);
        // Only the RPG brings up the reload bar.
        Assert.True(Count("Explosion") == 1 && bar.activeSelf == rpg);
        Assert.Equal(100 - 10 - 20, Hp()); // explosive damage 10 to the body, x headShotBoost 2 to the head
    }

    [Theory]
    [InlineData(null, false, true, 30)]
    [InlineData("ExtraDynamite Card", false, true, 39)] // explosive damage 13
    [InlineData("AirSlinger Card", true, true, 38)] // 10 x 1.4 + 10 x 2.4: the rocket hands its air shot on
    [InlineData(null, false, false, 0)] // another machine's rocket
    public void ExplosionsDealTheExplosiveChanger(string card, bool air, bool local, int expected)
    {
        PlayerStats stats = Stats();
        if (card != null) stats.BuffStat(card);
        Run(0.05f);
        // Placed 1 unit left of the enemy, so the blast covers both its body and its head.
        var rocket = Object.Instantiate(Rocket().gameObject, TheEnemy().transform.position - V(1, 0), Quaternion.identity).GetComponent<ExplosiveMoveTrail>();
        // The flags are set as a gun would set them, since no gun fired it.
        rocket.stats = stats; rocket.local = local; rocket.airShot = air; rocket.groundShot = !air;
        Run(0.2f);
        Assert.Equal(100 - expected, Hp());
    }

    [Fact]
    public void ExplosionsBreakBuildingsAndHolders()
    {
        PlayerStats stats = Stats();
        Tilemap map = Building(-20, 10);
        PickupHolder holder = Holder(-19, 10);
        // An explosion placed directly at the building's centre, next to a holder 1 unit to the
        // right.
        Object.Instantiate(Rocket().hitEffect, V(-20, 10), Quaternion.identity).GetComponent<PlayerExplosiveDamager>().stats = stats;
        Run(0.1f);
        // One blast lowers the block's health to 2 and breaks the holder.
        Assert.True(map.GetComponent<BlockHealth>().health == 2 && holder.particleSpawner.enabled);
        Assert.Equal(new[] { 9, 3, 3 }, Hole(map));
    }

    [Fact]
    public void TimedExplosiveFuseLitWhileHeldThrownOnRelease()
    {
        var player = StartLevel1();
        ShakingCamera<Camera2DFollow>();
        ExplosiveMoveTrail bomb = Rocket();
        // timed makes the shot count down before exploding, and moveSpeedX sets how fast it
        // travels.
        bomb.timed = true; bomb.moveSpeedX = 5;
        bomb.timer = Scenes.Text(bomb.gameObject, "Timer").GetComponent<Text>();
        var gun = Gun<TimedExplosiveGun>(player, "BulletPrefab", Mark(bomb.gameObject), "explosiveMoveTrail");
        gun.fireRate = 0.05f; // a fuse of 1 / (5 x 0.05) = 4 s
        gun.fuze = Scenes.Child(gun.gameObject, "Fuze"); gun.fuzeSound = Effect("FuzeSound");
        Live(gun);
        Aim(player, 10, 8);
        // While the button is held, the fuse is lit and its sound plays, but nothing is thrown
        // yet.
        Hold(0.5f);
        Assert.True(gun.fuze.activeSelf && Count("FuzeSound") == 1 && Count("Rocket") == 0);
        Driver.ReleaseMouse(0);
        Run(0.1f);
        Text timer = Copies("Rocket").Single().GetComponent<ExplosiveMoveTrail>().timer;
        // About 0.6 s into the 4 s fuse, 3.4 s remain and the timer shows 3.
        Assert.True(!gun.fuze.activeSelf && timer.text == "3");
        Run(1f);
        // At 1.6 s, 2.4 s remain and it shows 2.
        Assert.Equal("2", timer.text);
        Run(2.5f);
        // By 4.1 s the fuse has run out and the shot has exploded once.
        Assert.Equal(1, Count("Explosion"));
        Hold(4.1f); // held past the fuse: it goes out in the hand
        Assert.True(!gun.fuze.activeSelf && Count("Rocket") == 1);
    }

    // ---- charge laser, beam, instrument ----

    [Fact]
    public void ChargeLaserShotGrowsWhileHeld()
    {
        var player = StartLevel1();
        ShakingCamera<Camera2DFollow>();
        var gun = Live(Gun<ChargeLaserGun>(player, "BulletPrefab", Mark(Slug("ChargeLaserGunMoveTrail"))));
        // The overlay's menu is opened so the click lands on it.
        GameObject menu = GameObject.Find("UIOverlay").transform.Find("Menu").gameObject;
        menu.SetActive(true);
        Run(0.1f);
        Click(); // on the open menu: no shot
        Run(0.1f);
        Assert.Equal(0, Count("ChargeLaserGunMoveTrail"));
        menu.SetActive(false);
        AimAtEnemy(player);
        // Held 2.5 s, past two whole seconds of charge.
        Hold(2.5f);
        Assert.True(gun.m_Anim.GetBool("GunCharging"));
        Driver.ReleaseMouse(0);
        Run(0.05f);
        Transform shot = Copies("ChargeLaserGunMoveTrail").Single().transform;
        Assert.Equal(0.6f, shot.GetComponent<ChargeLaserGunMoveTrail>().sizeModifier, 3); // 0.3, + 0.1 at once and after each second held
        Assert.Equal(0.6f, shot.localScale.x, 3);
        Run(0.3f);
        Assert.Equal(100 - 6, Hp()); // 10 x 0.6
    }

    [Fact]
    public void BeamDamagesTheHeadsItTouches()
    {
        var player = StartLevel1();
        var beam = Projectile<Beam>("Beam");
        // A trigger 40 units long, shifted 20 to the right so it starts at the gun and reaches
        // past the enemy.
        Trigger(beam.gameObject, 40, 1).offset = new Vector2(20, 0);
        Live(Gun<BeamGun>(player, "BulletPrefab", Mark(beam.gameObject), "beam")).chargingSound = Effect("Charging");
        Aim(player, 10, 0);
        // The hold starts the charge; the beam comes only after the charge-up time, even though
        // the button is released.
        Hold(0.5f);
        Driver.ReleaseMouse(0);
        Assert.True(Count("Charging") == 1 && Count("Beam") == 0);
        Run(0.7f); // chargeUpTime 1 s
        Assert.True(Count("Beam") == 1 && Hp() == 100 - 20); // the head only: this beam cannot body-shot
        Run(1f);
        // The beam is gone a second later.
        Assert.True(Copies("Beam")[0] == null);
    }

    [Fact]
    public void InstrumentAttackLingersAndHitsHeads()
    {
        var player = StartLevel1();
        GameObject bar = ReloadBar(player), note = Projectile<InstrumentAttack>("Note").gameObject;
        Trigger(note);
        // The note is aimed at a crosshair at (6, 4.5), above the enemy at x 6.
        Live(Gun<InstrumentGun>(player, "BulletPrefab", Mark(note), "instrument")).crosshair = Obj("Crosshair", 6, 4.5f).transform;
        Click();
        Run(0.3f);
        // The note lingers without yet touching the enemy, and the reload bar shows.
        Assert.True(Copies("Note").Single().GetComponent<InstrumentAttack>().groundShot && bar.activeSelf && Hp() == 100);
        TheEnemy().transform.position = V(6, 3.2f); // its head walks into the note, its body stays out
        Run(0.1f);
        Assert.Equal(100 - 20, Hp());
        Run(1f);
        // Within a further second the note is gone.
        Assert.True(Copies("Note")[0] == null);
    }

    // A beam or a note in two enemies' heads at once: each head gets its own first-shot boost, none carried over.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LingeringShotsBoostEachHeadAlone(bool beam)
    {
        PlayerStats stats = Stats();
        stats.BuffStat("Draw!!! Card");
        Enemy first = TheEnemy(), second = Live(Scenes.Enemy(8, 1.5f));
        // Placed between the two enemies, at x 6 and x 8.
        GameObject shot = Object.Instantiate(beam ? Projectile<Beam>("Beam").gameObject : Projectile<InstrumentAttack>("Note").gameObject, V(7, 2.4f), Quaternion.identity);
        // 3.2 units wide, so the box reaches both heads; 0.4 high, so it stays clear of the
        // bodies.
        Trigger(shot, 3.2f, 0.4f); // the heads only
        Component script = beam ? (Component)shot.GetComponent<Beam>() : shot.GetComponent<InstrumentAttack>();
        // Set by field name through Scenes.Set on either script.
        Scenes.Set(script, "stats", stats);
        Scenes.Set(script, "local", true);
        Run(0.2f);
        Assert.True(first.curHealth == 70 && second.curHealth == 70); // (10 + 5) x headShotBoost 2 each
    }

    // ---- the tutorial's weapons ----

    // The tutorial level (the lobby's sounds and input, the UI, its game master, ground) and the tutorial player on it.
    static GameObject TutorialPlayer()
    {
        Scenes.Lobby();
        Scenes.UIOverlay();
        Live(Scenes.Obj("_GM").AddComponent<GameMasterTutorial>());
        GameObject p = Obj("PlayerTutorial", 0, 1.5f);
        Ground(0, 0, 40).layer = Scenes.GroundLayer;
        p.tag = "Player";
        // Layer 8 is the player layer that the ranger arm is set to see and its bullet to hit.
        p.layer = 8;
        p.AddComponent<Rigidbody2D>().gravityScale = 3;
        p.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var stats = p.AddComponent<PlayerStatsTutorial>();
        (stats.heart = Driver.Prefab("Heart")).AddComponent<Animator>();
        var player = p.AddComponent<PlayerTutorial>();
        player.stats = stats;
        player.playerAnim = stats.playerAnim = p.AddComponent<Animator>();
        p.AddComponent<ParticleControllerTutorial>().spawnObjects = new[] { Effect("PlayerHit") };
        var plat = p.AddComponent<PlatformerCharacter2DTutorial>();
        plat.stats = stats;
        plat.controllerManager = Scenes.Child(p, "Controller").AddComponent<ControllerManager>();
        // The tutorial's ground checks look only at the ground layer.
        Scenes.Set(plat, "m_WhatIsGround", (LayerMask)(1 << Scenes.GroundLayer));
        // The ground checks, whose names start with m_G, sit 1 unit below the player's origin; the
        // ceiling and wall checks sit 0.5 above it.
        foreach (string n in "m_GroundCheck m_GroundR m_GroundL m_GroundRM m_GroundLM m_CeilingCheck wallCheckL wallCheckR wallCheckL2 wallCheckR2".Split(' '))
            Scenes.Set(plat, n, Scenes.Child(p, n, 0, n.StartsWith("m_G") ? -1 : 0.5f).transform);
        Scenes.Child(p, "Graphics");
        return p;
    }

    [Fact]
    public void RevolverTutorialFiresAtTheTutorialRate()
    {
        GameObject player = TutorialPlayer();
        var gun = Scenes.Child(player, "RevolverTutorial", 0.5f, 0.5f).AddComponent<RevolverTutorial>();
        gun.m_Anim = gun.gameObject.AddComponent<Animator>();
        gun.firePoint = Scenes.Child(gun.gameObject, "FirePoint", 0.5f, 0).transform;
        gun.BulletPrefab = Effect("Bullet"); gun.soundToPlay = "Revolver";
        gun.controllerManager = player.GetComponent<PlatformerCharacter2DTutorial>().controllerManager;
        // Activated only after the gun is wired.
        player.SetActive(true);
        Run(0.1f);
        Hold(2f); // 1 / (fireRateChanger 5 x fireRate 0.25) = 0.8 s apart
        Driver.ReleaseMouse(0);
        // Three shots over the 2 s hold, at 0, 0.8 and 1.6 s.
        Assert.True(Count("Bullet") == 3 && Playing("Revolver") && gun.m_Anim.GetBool("Shot"));
        // With the pad chosen, a held right trigger fires like the mouse button.
        gun.controllerManager.controllerNumber = 1;
        GamePad.SetAxis(PlayerIndex.One, CAxis.RT, 1);
        Run(0.5f);
        // Within 0.5 s the trigger adds one more shot.
        Assert.Equal(4, Count("Bullet"));
    }

    [Fact]
    public void RangerArmTutorialShootsThePlayerItSees()
    {
        // The wall at x 5 stands between the player at 0 and the arm at 10.
        GameObject player = TutorialPlayer(), wall = Ground(5, 2, 1, 4, Scenes.GroundLayer);
        player.SetActive(true);
        var arm = Obj("RangerArm", 10, 2).AddComponent<RangerArmTutorial>();
        arm.m_Anim = arm.gameObject.AddComponent<Animator>();
        arm.sightLine = arm.transform;
        arm.sightRange = 30; arm.shootPause = 1; arm.shootWindTime = 0.2f;
        arm.barrelEnd = Scenes.Child(arm.gameObject, "BarrelEnd", 1, 0).transform;
        // The arm sees the player and ground layers, so the wall blocks its line of sight.
        Scenes.Set(arm, "m_WhatCanSee", (LayerMask)((1 << 8) | (1 << Scenes.GroundLayer)));
        var bullet = Driver.Prefab("RangerBullet").AddComponent<RangerBulletMoveTrailTutorial>();
        // The ranger bullet's ground mask is the player layer, so its hit lands on the player.
        Scenes.Set(bullet, "m_WhatIsGround", (LayerMask)(1 << 8));
        bullet.hitEffect = Effect("RangerHit");
        arm.BulletPrefab = Mark(bullet.gameObject);
        Live(arm);
        Run(2f);
        Assert.Equal(0, Count("RangerBullet")); // the wall hides the player
        Object.Destroy(wall);
        // With the wall gone, within a second one shot hits the player once.
        Run(1f);
        Assert.True(Count("RangerBullet") == 1 && Count("PlayerHit") == 1 && Copies("RangerBullet")[0] == null && Count("RangerHit") == 1);
        // The hit leaves 2 health and makes the player invulnerable.
        Assert.True(player.GetComponent<PlayerStatsTutorial>().curHealth == 2 && player.GetComponent<PlayerTutorial>().invulnerableState);
    }

    // Counts the copies made of a marked prefab.
    internal class Spawned : MonoBehaviour
    {
        /// <summary>
        /// Static, so it lives across tests until the constructor clears it.
        /// </summary>
        public static readonly List<GameObject> all = new List<GameObject>();
        /// <summary>
        /// Awake runs when a copy of a marked prefab is made, adding each copy once.
        /// </summary>
        void Awake() { all.Add(gameObject); }
    }
}
