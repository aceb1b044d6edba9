/*
 * Drives the offline tutorial player through running, jumping, dashing, health, qi, cards and
 * death, in a scene built by hand rather than opened from the lobby. Tutorial assembles audio,
 * input, the HUD, GameMasterTutorial, ground and a player wired to its tutorial scripts. It
 * activates the player last and steps three frames. Each test then presses keys through Driver and
 * checks velocities, layers, particles, sounds and the game-over screen.
 */
using UnityEngine;
using Xunit;
using static PlayerTests;
using static Scenes;

// The offline tutorial's player with GameMasterTutorial.
public class TutorialPlayerTests : TestScene
{
    // Audio, input, the HUD, the tutorial game master, ground and the player with its own controller.
    static GameObject Tutorial()
    {
        GameObject audio = Obj("AudioManager");
        string[] names = { "Swoosh", "LandingFootsteps", "Heal", "MenuButtonPress", "PlayerDmgPang", "SlidingOnSand" };
        // These six sounds are the ones the tests look up by name through Sound.
        audio.AddComponent<AudioManager>().sounds = System.Array.ConvertAll(names, n => new Sound { name = n });
        audio.SetActive(true);
        Live(Obj("InputManager").AddComponent<InputManager>());
        UIOverlay();
        GameObject gm = Obj("_GM");
        var master = gm.AddComponent<GameMasterTutorial>();
        master.deathPrefab = Driver.Prefab("PlayerDeath");
        Set(master, "gameOverUI", Child(gm, "GameOverUI"));
        // GameOverUI starts hidden, and the death test expects the game master to show it.
        gm.transform.Find("GameOverUI").gameObject.SetActive(false);
        Live(master);
        // The ground is centred at x 10, is 60 wide and 1 high, so its top is at y 0.5.
        Ground(10, 0, 60).layer = GroundLayer;

        // At y 1.5 the bottom of the 1x2 box sits at 0.5, right on the ground's top.
        GameObject p = Obj("Player", 0, 1.5f);
        p.tag = "Player";
        p.layer = 8;
        p.AddComponent<Rigidbody2D>().gravityScale = 3;
        p.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var input = p.AddComponent<ControllerManager>();
        var parts = p.AddComponent<ParticleControllerTutorial>();
        parts.particles = new ParticleSystem[8];
        // Eight systems are filled by index. The tests read 0 after the air press, 1 while
        // running, 2 on landing, 6 on gaining qi and 7 on healing.
        for (int i = 0; i < 8; i++) parts.particles[i] = Child(p, "Particle" + i).AddComponent<ParticleSystem>();
        parts.spawnObjects = new[] { Driver.Prefab("HitEffect") };
        var stats = p.AddComponent<PlayerStatsTutorial>();
        stats.playerAnim = p.AddComponent<Animator>();
        stats.partController = parts;
        stats.heart = Driver.Prefab("Heart");
        stats.heart.AddComponent<Animator>();
        var player = p.AddComponent<PlayerTutorial>();
        player.stats = stats;
        player.playerAnim = stats.playerAnim;
        var ch = p.AddComponent<PlatformerCharacter2DTutorial>();
        ch.stats = stats;
        ch.controllerManager = input;
        Set(ch, "m_WhatIsGround", (LayerMask)(1 << GroundLayer));
        Set(ch, "m_WhatIsQuickSaveGround", (LayerMask)(1 << GroundLayer));
        // The offsets are relative to the player's centre. The ground probes sit at the box's
        // bottom (y -1), spread from -0.4 to 0.4, and the ceiling probe sits at the top. The wall
        // probes are at x ±0.6, just outside the half-width of 0.5, at two heights.
        foreach (var (check, x, y) in new[] { ("m_GroundCheck", 0, -1), ("m_GroundR", .4f, -1), ("m_GroundL", -.4f, -1),
            ("m_GroundRM", .2f, -1), ("m_GroundLM", -.2f, -1), ("m_CeilingCheck", 0, 1), ("wallCheckL", -.6f, .5f),
            ("wallCheckR", .6f, .5f), ("wallCheckL2", -.6f, -.5f), ("wallCheckR2", .6f, -.5f) })
            Set(ch, check, Child(p, check, x, y).transform);
        Child(p, "Graphics");
        // The player is activated only after every field is set, so its scripts wake fully
        // configured.
        p.SetActive(true);
        Driver.Steps(3);
        return p;
    }

    [Fact]
    public void TheTutorialPlayerRunsJumpsDashesLandsAndDrops()
    {
        GameObject p = Tutorial();
        var body = p.GetComponent<Rigidbody2D>();
        ParticleSystem[] dust = p.GetComponent<ParticleControllerTutorial>().particles;
        Hold(KeyCode.D, 0.3f);
        // After 0.3 s of holding D, the horizontal velocity is exactly 37/2 = 18.5.
        Assert.Equal(37f / 2, body.velocity.x);
        Assert.True(p.transform.position.x > 4 && dust[1].isPlaying);

        Driver.Press(KeyCode.Space);
        Driver.Step();
        Assert.Equal(25.5f, body.velocity.y);
        Driver.Release(KeyCode.Space);
        Driver.Run(0.2f);
        Tap(KeyCode.Space);
        // A second press in the air moves the player to layer 20, and 0.3 s later it is back on
        // layer 8.
        Assert.Equal(20, p.layer);
        Assert.True(Sound("Swoosh").isPlaying && dust[0].isPlaying);
        Driver.Run(0.3f);
        Assert.Equal(8, p.layer);
        Driver.Run(2f);
        Assert.True(p.GetComponent<PlatformerCharacter2DTutorial>().m_Grounded);
        Assert.True(dust[2].isPlaying && Sound("LandingFootsteps").isPlaying);
        Driver.Press(KeyCode.S);
        Driver.Step();
        // Pressing S while grounded puts the player on layer 15.
        Assert.Equal(15, p.layer);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void EachJumpPressTakesOneExtraJump()
    {
        GameObject p = Tutorial();
        // With two extra jumps, each pass of the loop must still end with an upward speed above
        // 20.
        p.GetComponent<PlayerStatsTutorial>().extraJumps = 2;
        Driver.Step();
        Tap(KeyCode.Space);
        Driver.Run(0.2f);
        for (int i = 0; i < 2; i++)  // a dash kick, then an extra jump
        {
            Tap(KeyCode.Space);
            Driver.Run(0.3f);
            Tap(KeyCode.Space);
            Assert.True(p.GetComponent<Rigidbody2D>().velocity.y > 20);
        }
    }

    [Fact]
    public void HeartsQiCardsDrowningAndDamageWorkAndAtNoHealthGameMasterTutorialEndsTheGame()
    {
        GameObject p = Tutorial();
        var player = p.GetComponent<PlayerTutorial>();
        var stats = p.GetComponent<PlayerStatsTutorial>();
        Transform bars = GameObject.Find("UIOverlay/PlayerBars").transform;
        Assert.Equal(3, bars.Find("HeartParent").childCount);
        stats.GainMaxHealth(2);
        // The hearts grow from 3 to 5 with the raised maximum, while curHealth reads 4.
        Assert.Equal(5, bars.Find("HeartParent").childCount);
        Assert.Equal((5, 4), (stats.maxHealth, stats.curHealth));
        Assert.True(Sound("Heal").isPlaying && stats.partController.particles[7].isPlaying);
        stats.increaseQi(6, "Enemy Kill");
        stats.decreaseQi(2, "Shop");
        // 6 gained minus 2 spent shows as 4 in QiCount.
        Assert.Equal("4", bars.Find("QiCount").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(stats.partController.particles[6].isPlaying);
        stats.BuffStat("ShaolinSwiftness Card");
        Assert.Equal(45, stats.movementSpeed);
        GameObject cardGain = bars.parent.Find("CardGain").gameObject;
        cardGain.SetActive(true);
        stats.CloseCardGain();
        Assert.False(cardGain.activeSelf);
        Assert.True(Sound("MenuButtonPress").isPlaying);

        Hold(KeyCode.D, 0.3f);
        Driver.Run(0.1f);
        Vector2 land = p.GetComponent<PlatformerCharacter2DTutorial>().lastLandPosition;
        // Drowning turns gravity off, then returns the player to lastLandPosition and costs one
        // health, from 4 to 3. It leaves the player invulnerable, so the next hit does nothing.
        player.Drowning(1, 0.5f);
        Driver.Run(0.3f);
        Assert.Equal(0, p.GetComponent<Rigidbody2D>().gravityScale);
        Driver.Run(0.3f);
        Assert.Equal(land.x, p.transform.position.x, 3);
        Assert.Equal(3, stats.curHealth);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        Assert.True(player.invulnerableState && Sound("PlayerDmgPang").isPlaying);
        player.DamagePlayer(1);
        Assert.Equal(3, stats.curHealth);
        // Three seconds later the invulnerability has ended.
        Driver.Run(3f);
        Assert.False(player.invulnerableState);

        player.DamagePlayer(5);
        player.DamagePlayer(5);  // the same frame: the first hit's invulnerability holds
        // 3 - 5 = -2, and the second hit is ignored.
        Assert.Equal(-2, stats.curHealth);  // unlike the game's player, not held to the health left
        Assert.False(stats.alive);
        Assert.NotNull(GameObject.Find("PlayerDeath(Clone)"));
        // Two frames later the player object has been destroyed and GameOverUI is shown.
        Driver.Steps(2);
        Assert.True(p == null && GameObject.Find("_GM/GameOverUI").activeSelf);
    }

    [Fact]
    public void ANewPlayerHitsWallSpikesThatAnInvulnerablePlayerLeftPassable()
    {
        Physics2D.IgnoreLayerCollision(8, 26);  // as a player destroyed while invulnerable leaves it
        RunIntoAWallSpike(Tutorial());
    }
}
