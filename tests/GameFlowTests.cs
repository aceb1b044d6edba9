/*
 * Drives whole scenes (the MultiplayerRoom lobby, Level1, Level2, A49Level1, MainMenu and
 * Tutorial) with simulated keys, pad buttons and frames. Each test then checks the active scene,
 * NetworkServer.active, singletons, UI objects and which sounds are playing. The helpers chain
 * together. HostedLobby loads the room and joins the keyboard and pads. StartGame has a room
 * player call CmdStartGame and returns the spawned PlayerStats sorted by playerNumber, and
 * CouchLevel1 combines the two. Tap and Pad press a control for one frame, release it, then run
 * 0.3 s so the game sees a single press.
 */
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scenes;

// Game flow: the lobby, the game master, scene changes, settings and menus, and the tutorial's flow.
public class GameFlowTests : TestScene
{
    /// <summary>
    /// Read afresh on every use, so after a scene change it can return a different instance than
    /// the one a test saved earlier.
    /// </summary>
    static NetworkManagerLobby Lobby => NetworkManagerLobby.instance;
    static string Scene => SceneManager.GetActiveScene().name;
    static AudioSource Source(string sound) => FlowScenes.Source(sound);
    static void Music() => AudioManager.instance.PlaySound("WildWestChineseSong");
    static bool MusicOn => Source("WildWestChineseSong").isPlaying;
    /// <summary>
    /// Transform.Find also reaches inactive children, so the GameOverUI object is found even while
    /// hidden; GameObject.Find("_GM") only needs _GM itself to be active.
    /// </summary>
    static GameObject GameOverUI => GameObject.Find("_GM").transform.Find("GameOverUI").gameObject;

    /// <summary>
    /// Holding the key for exactly one step gives a single press. The 0.3 s afterwards lets its
    /// effects and sounds start.
    /// </summary>
    static void Tap(KeyCode key) { Driver.Press(key); Driver.Step(); Driver.Release(key); Driver.Run(0.3f); }

    static void Pad(CButton button, PlayerIndex pad = PlayerIndex.One)
    {
        GamePad.SetButton(pad, button, true);
        Driver.Step();
        GamePad.SetButton(pad, button, false);
        Driver.Run(0.3f);
    }

    // The lobby scene: the keyboard player joins with a key, then the pads, and a second key press hosts.
    static NetworkRoomPlayerLobby HostedLobby(params PlayerIndex[] pads)
    {
        // LoadScene only takes effect on a later frame, so two steps pass before any key is
        // pressed.
        SceneManager.LoadScene("MultiplayerRoom");
        Driver.Step();
        Driver.Step();
        Tap(KeyCode.Return);
        foreach (PlayerIndex pad in pads) Pad(CButton.A, pad);
        Tap(KeyCode.Return);
        // FirstOrDefault returns null if no room player exists, for example when hosting did not
        // happen.
        return Lobby.RoomPlayers.FirstOrDefault();
    }

    // The leader starts Level1: its players in player number order.
    static PlayerStats[] StartGame(NetworkRoomPlayerLobby room)
    {
        room.CmdStartGame();
        // Three steps cover the scene change and the spawning of the players.
        Driver.Steps(3);
        // Sorting by playerNumber puts the keyboard player first and the pad players after it.
        return GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<PlayerStats>())
            .OrderBy(p => p.GetComponent<PlayerSetup>().playerNumber).ToArray();
    }

    // Level1 with the keyboard player and a couch player on pad two.
    static PlayerStats[] CouchLevel1() => StartGame(HostedLobby(PlayerIndex.Two));

    // ---- lobby ----

    [Fact]
    public void TheHostedLobbysLeaderStartsLevel1WithAPlayerPerController()
    {
        NetworkRoomPlayerLobby room = HostedLobby(PlayerIndex.Two);
        Assert.True(NetworkServer.active && room.IsLeader && room.startGameButton.interactable);
        room.DisplayName = "Wu";
        // The controllers are captured in the room, before the start, to compare them with the
        // players' controller managers afterwards.
        var controllers = ControllerCreator.instance.controllers.Select(c => c.GetComponent<ControllerManager>()).ToArray();

        PlayerStats[] players = StartGame(room);
        Assert.Equal("Level1", Scene);
        var setups = players.Select(p => p.GetComponent<PlayerSetup>()).ToArray();
        // Only the first player is local and carries the room's display name. The couch player
        // gets number 1.
        Assert.True(setups[0].isLocalPlayer && setups[0].displayName == "Wu" && setups[1].playerNumber == 1);
        // Only one networked player exists; the couch player shares its connection.
        Assert.Same(Lobby.Players.Single(), players[0].gameObject);
        Assert.Equal(controllers, players.Select(p => p.GetComponent<PlatformerCharacter2D>().controllerManager));
        Assert.True(ControllerCreator.instance == null);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void TheRoomIsReadyAtMinPlayersAndOnlyItsLeaderStarts()
    {
        SceneManager.LoadScene("MultiplayerRoom");
        Driver.Step();
        // With minPlayers at 2, the lone host is not enough and the leader's start button stays
        // disabled.
        Set(Lobby, "minPlayers", 2);
        Lobby.StartHost();
        Driver.Step();
        NetworkRoomPlayerLobby leader = Lobby.RoomPlayers[0];
        Assert.False(leader.startGameButton.interactable);
        // This command comes before the room is ready; the scene is later still MultiplayerRoom.
        leader.CmdStartGame();

        NetworkConnection guest = Lobby.ConnectRemoteClient();
        Driver.Step();
        NetworkRoomPlayerLobby other = Lobby.RoomPlayers[1];
        // The guest is neither leader nor shown a start button. Its CmdStartGame must leave the
        // scene unchanged even with the room ready.
        Assert.False(other.IsLeader || other.startGameButton.gameObject.activeSelf);
        Assert.True(leader.startGameButton.interactable);
        other.CmdStartGame();
        Driver.Step();
        Assert.Equal("MultiplayerRoom", Scene);

        // When the guest leaves, the room drops back to one player and the leader's button is
        // disabled again.
        guest.Disconnect();
        Driver.Step();
        Assert.Single(Lobby.RoomPlayers);
        Assert.False(leader.startGameButton.interactable);
    }

    [Fact]
    public void ZoneOneOpensA49AndAFullRoomOrAGameUnderWayRefusesMore()
    {
        NetworkRoomPlayerLobby room = HostedLobby();
        // The host already fills the single allowed slot, so a remote client is refused.
        Lobby.maxConnections = 1;
        Assert.False(Lobby.ConnectRemoteClient().isConnected);
        Lobby.maxConnections = 4;
        // Zone choice 1 selects A49Level1 rather than Level1.
        room.zoneChoice = 1;
        room.CmdStartGame();
        Driver.Step();
        Assert.Equal("A49Level1", Scene);
        // Once a game is under way, new connections are refused and a further StartGame call
        // leaves the scene as it is.
        Assert.False(Lobby.ConnectRemoteClient().isConnected);
        Lobby.StartGame(0);
        Driver.Step();
        Assert.Equal("A49Level1", Scene);
    }

    [Fact]
    public void BackToLobbyAndADisconnectStopTheSounds()
    {
        HostedLobby();
        Music();
        // Stopping only the client stops the music but leaves the server running.
        Lobby.StopClient();
        Assert.False(MusicOn);
        Assert.True(NetworkServer.active);

        Music();
        // BackToLobby stops the music and the server, and removes the keyboard controller manager.
        Lobby.BackToLobby();
        Driver.Step();
        Assert.False(MusicOn || NetworkServer.active);
        Assert.Null(GameObject.Find("ControllerManagerKeyboard"));
    }

    [Theory]
    [InlineData(100, true)]
    [InlineData(0, false)]
    [InlineData(100, false, false)]
    public void NetworkSpawnerOnTheServerSpawnsByChanceAndGoes(int probability, bool spawned, bool server = true)
    {
        // Without Host the spawner is not on a server: it spawns nothing and stays in the scene.
        if (server) Host();
        var spawner = Obj("Spawner").AddComponent<NetworkSpawner>();
        spawner.objectToSpawn = Driver.Prefab("Crate");
        spawner.spawnProbability = probability;
        Live(spawner);
        Driver.Step();
        // Probability 100 always spawns and 0 never does. On the server the spawner then removes
        // itself.
        Assert.Equal(spawned, GameObject.Find("Crate(Clone)") != null);
        Assert.Equal(server, spawner == null);
    }

    // ---- game master, game over, scene changes ----

    [Fact]
    public void EscOrThePadsStartTogglesThePauseMenuWithItsSubMenusResetAndCheckMenusSeesIt()
    {
        StartLevel1();
        Transform menu = GameMaster.gm.uiMenu;
        // The settings submenu is opened and the cursor hidden first, so that Esc can be seen
        // resetting both.
        menu.Find("SettingsMenu").gameObject.SetActive(true);
        Cursor.visible = false;
        Tap(KeyCode.Escape);
        Assert.True(menu.gameObject.activeSelf && menu.Find("EscMenu").gameObject.activeSelf && Cursor.visible);
        Assert.False(menu.Find("SettingsMenu").gameObject.activeSelf);
        Assert.True(Source("MenuButtonPress").isPlaying);
        Assert.False(CheckMenus.instance.menusAway);
        // Pad one's Start closes the menu, and CheckMenus then reports the menus as away.
        Pad(CButton.Start);
        Assert.True(!menu.gameObject.activeSelf && CheckMenus.instance.menusAway);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void KillingAnEnemyRewardsEveryPlayer()
    {
        PlayerStats[] players = CouchLevel1();
        Enemy enemy = GameObject.FindGameObjectWithTag("Enemy").GetComponent<Enemy>();
        enemy.qiDrop = 4;
        // Every player, not just one, is expected to get the full qiDrop of 4.
        GameMaster.KILLEnemy(enemy, "Bandit", 1);
        Driver.Step();
        Assert.All(players, p => Assert.Equal(4, p.qi));
        Assert.True(enemy == null && GameObject.Find("DeathParticles(Clone)") != null && Source("Money").isPlaying);
        Assert.Equal("Bandit", GameObject.Find("UIOverlay/EnemyKill").GetComponent<Text>().text);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void HealAllPlayersFullRevivesTheDeadWhereTheyLastLandedAndTheGameIsOverOnceNoneIsAlive()
    {
        PlayerStats[] players = CouchLevel1();
        // Player one loses all 3 health and is deactivated. Player two loses 1 and stays alive, so
        // the game is not over.
        players[0].LoseHealth(3);
        players[1].LoseHealth(1);
        players[1].transform.position = new Vector3(20, 1, 0);
        Driver.Step();
        Assert.False(players[0].gameObject.activeSelf || GameOverUI.activeSelf);
        Assert.NotNull(GameObject.Find("PlayerDeath(Clone)"));
        // A revive uses this last landing spot. The living player two stays at x 20.
        players[0].GetComponent<PlatformerCharacter2D>().lastLandPosition = new Vector2(8, 1.5f);
        GameMaster.gm.HealAllPlayersFull();
        Driver.Step();
        Assert.All(players, p => Assert.True(p.alive && p.gameObject.activeSelf && p.curHealth == 3));
        Assert.Equal(new[] { 8f, 20f }, players.Select(p => p.transform.position.x));

        // Once no player is alive, the game-over UI appears.
        foreach (PlayerStats p in players) p.LoseHealth(3);
        Driver.Step();
        Assert.True(GameOverUI.activeSelf);
    }

    [Fact]
    public void RespawnPlayerCountsDownThenSpawns()
    {
        StartLevel1();
        GameMaster gm = GameMaster.gm;
        gm.playerPrefab = Driver.Prefab("Respawned").transform;
        gm.spawnPrefab = Driver.Prefab("SpawnFlash").transform;
        gm.spawnPoint = new GameObject("Spawn").transform;
        gm.spawnPoint.position = new Vector3(4, 2, 0);
        gm.StartCoroutine(gm.RespawnPlayer());
        // The respawn countdown lasts about 2 s: nothing has spawned at 1.9 s, but the player is
        // at the spawn point by 2.1 s.
        Assert.True(Source("RespawnCountdown").isPlaying);
        Driver.Run(1.9f);
        Assert.Null(GameObject.Find("Respawned(Clone)"));
        Driver.Run(0.2f);
        Assert.Equal(new Vector3(4, 2, 0), GameObject.Find("Respawned(Clone)").transform.position);
        Assert.True(Source("Spawn").isPlaying);
        // The spawn flash is gone within the next 3 s.
        Driver.Run(3f);
        Assert.Null(GameObject.Find("SpawnFlash(Clone)"));
    }

    [Fact]
    public void DontDestroyKeepsTheGameMasterThatRemovesItselfInTheMenus()
    {
        StartLevel1();
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        Music();
        Driver.Step();
        Lobby.BackToLobby();
        Music();
        Driver.Step();
        // One frame after BackToLobby, the level's enemy is gone but the game master is still
        // there. It is gone two frames later.
        Assert.True(GameMaster.gm != null && enemy == null);
        Driver.Steps(2);
        Assert.True(GameMaster.gm == null);
        Assert.False(MusicOn);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void GameOverCountsDownAndTheHostGoesBackToTheLobbyForASecondGame(bool victory)
    {
        StartLevel1();
        NetworkManagerLobby firstLobby = Lobby;
        var ui = GameOverUI.AddComponent<GameOverUI>();
        ui.returnLobbyCounterText = GameOverUI.AddComponent<Text>();
        ui.victory = victory;
        Music();
        GameMaster.gm.EndGame();
        // At 1.5 s the counter shows "3". A victory keeps the music and plays no GameOver sound,
        // and a loss does the reverse.
        Driver.Run(1.5f);
        Assert.Equal("3", ui.returnLobbyCounterText.text);
        Assert.True(MusicOn == victory && Source("GameOver").isPlaying != victory);
        Assert.True(NetworkServer.active);
        // By 5.1 s in all, the server has stopped and the room scene is loaded. The step after
        // that lets the old lobby, game master and players be destroyed.
        Driver.Run(3.6f);
        Assert.False(NetworkServer.active);
        Assert.Equal("MultiplayerRoom", Scene);
        Driver.Step();
        Assert.True(firstLobby == null && GameMaster.gm == null && GameObject.FindGameObjectWithTag("Player") == null);

        // The new lobby's two Return presses join and host again, and the second game starts
        // normally.
        Tap(KeyCode.Return);
        Tap(KeyCode.Return);
        PlayerStats[] players = StartGame(Lobby.RoomPlayers.Single());
        Assert.Equal("Level1", Scene);
        Assert.True(players.Single().isLocalPlayer);
        Assert.Empty(Driver.Errors);
    }

    [Theory]
    [InlineData("MultiplayerRoom")]
    [InlineData("MainMenu")]
    public void SceneLoaderGoesBackToTheLobbyOrTheMainMenu(string scene)
    {
        StartLevel1();
        NetworkManagerLobby firstLobby = Lobby;
        SceneLoader loader = SceneLoader.instance;
        GameObject hud = GameObject.Find("UIOverlay");
        loader.objectsToDestroy = new[] { hud };
        loader.loadingScreen = hud.transform.Find("LoadingScreen").gameObject;
        loader.slider = loader.loadingScreen.AddComponent<Slider>();
        // The screen is switched off and back on to check that LoadingScreenOn shows it again.
        // SetSlider(45) is expected to give a slider value of 0.5.
        loader.LoadingScreenOff();
        loader.LoadingScreenOn();
        loader.SetSlider(45);
        Assert.True(loader.loadingScreen.activeSelf && loader.slider.value == 0.5f);
        AudioSource music = Source("WildWestChineseSong");
        Music();
        if (scene == "MultiplayerRoom") loader.BackToLobby();
        else loader.BackToMainMenu();
        Driver.Step();
        Assert.Equal(scene, Scene);
        // Both paths stop the music, destroy the listed HUD and the loader, and stop the server.
        // Only the main menu also removes the AudioManager.
        Assert.True(!music.isPlaying && hud == null && loader == null && !NetworkServer.active);
        Assert.Equal(scene == "MainMenu", AudioManager.instance == null);
        Driver.Step();
        // One step after returning to the room, a new lobby and ControllerCreator have replaced
        // the old ones.
        if (scene == "MultiplayerRoom") Assert.True(firstLobby == null && Lobby != null && ControllerCreator.instance != null);
    }

    [Fact]
    public void LoadNextLevelCarriesThePlayersIntoLevel2WhereTheRespawnerPlacesThem()
    {
        PlayerStats[] players = CouchLevel1();
        // The dead couch player is expected to arrive in Level2 alive and active, at x 30 like the
        // other player.
        players[1].LoseHealth(3);
        Music();
        SceneLoader.instance.LoadNextLevel();
        Driver.Steps(2);
        Assert.Equal("Level2", Scene);
        Assert.False(MusicOn);
        Assert.Equal(2, GameMaster.gm.level);
        Assert.All(players, p => Assert.True(p != null && p.alive && p.gameObject.activeSelf && p.transform.position.x == 30));
        Assert.True(NetworkServer.active);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void DemoEnderEndsTheDemoAndGoesToTheMainMenu()
    {
        StartLevel1();
        var cam = new GameObject("Camera").AddComponent<Animator>();
        // The shake flag is set first so that the ender can be seen clearing it.
        cam.SetBool("MedScreenShaking", true);
        var ender = Obj("DemoEnder").AddComponent<DemoEnder>();
        ender.demoEndTime = 2;
        ender.endScreen = Scenes.Obj("EndScreen");
        ender.objToDestroy = new[] { GameObject.FindGameObjectWithTag("Enemy") };
        Live(ender);
        // With demoEndTime at 2, the end screen is still hidden at 1.9 s and shown by 2.1 s. At
        // that point the listed enemy has been destroyed.
        Driver.Run(1.9f);
        Assert.False(ender.endScreen.activeSelf);
        Driver.Run(0.2f);
        Assert.True(ender.endScreen.activeSelf && ender.objToDestroy[0] == null && !cam.GetBool("MedScreenShaking"));

        ender.MainMenu();
        Driver.Step();
        Assert.Equal("MainMenu", Scene);
        // Going to the main menu clears the AudioManager, GameMaster and UpgradeSlotTracker
        // singletons.
        Assert.True(AudioManager.instance == null && GameMaster.gm == null && UpgradeSlotTracker.instance == null);
    }

    // ---- settings and menus ----

    [Fact]
    public void DisplaySettingsLoadTheirPrefsAndStoreAndApplyTheChoice()
    {
        Live(Obj("InputManager").AddComponent<InputManager>());
        string[] keys = { "showFPS", "windowSetting", "refreshRate", "Resolution" };
        // The asserts pin the mapping from saved values to widgets. showFPS 1 turns the FPS toggle
        // on, and windowSetting 1 leaves the window toggle off. A refreshRate of 30 is dropdown
        // option 6, and Resolution 3 is option 3.
        int[] saved = { 1, 1, 30, 3 };
        for (int i = 0; i < 4; i++) PlayerPrefs.SetInt(keys[i], saved[i]);
        GameObject d = Obj("Display");
        var fps = d.AddComponent<ToggleFPS>();
        var window = d.AddComponent<ToggleFullScreen>();
        var refresh = d.AddComponent<ToggleRefresh>();
        var resolution = d.AddComponent<ToggleResolution>();
        fps.toggler = Add<Toggle>(Child(d, "FPS"));
        window.toggler = Add<Toggle>(Child(d, "Window"));
        refresh.dropDown = Add<Dropdown>(Child(d, "Refresh"));
        resolution.dropDown = Add<Dropdown>(Child(d, "Resolution"));
        Live(fps);
        Driver.Step();
        Assert.True(fps.toggler.isOn && !window.toggler.isOn && refresh.dropDown.value == 6 && resolution.dropDown.value == 3);

        // the player's choices; each widget's event calls its handler
        fps.toggler.isOn = false;
        window.toggler.isOn = true;
        refresh.dropDown.value = 0;
        resolution.dropDown.value = 1;
        fps.FPSToggle(fps.toggler);
        window.WindowToggle(window.toggler);
        refresh.RefreshRateToggle();
        resolution.ResolutionToggle();
        // The new choices store 0, 0, 240 and 1. Refresh option 0 is stored as 240 Hz, and
        // resolution option 1 gives a width of 1920.
        Assert.Equal(new[] { 0, 0, 240, 1 }, keys.Select(k => PlayerPrefs.GetInt(k)));
        Assert.True(Screen.fullScreen && Screen.width == 1920 && Screen.currentResolution.refreshRate == 240);
    }

    // A pad menu: its buttons (or sliders) and the event system that holds the selection.
    static MenuEventSystem PadMenu(GameObject menu, Selectable[] items, bool sliders = false)
    {
        // The EventSystem goes live first so that EventSystem.current exists when the menu starts.
        Live(Obj("EventSystem").AddComponent<EventSystem>());
        var system = menu.AddComponent<MenuEventSystem>();
        // One item list is split by type into the private buttons and sliders arrays.
        Set(system, "buttons", items.OfType<Button>().ToArray());
        Set(system, "sliders", items.OfType<Slider>().ToArray());
        system.buttonMenu = !sliders;
        system.sliderMenu = sliders;
        Live(system);
        // The 0.3 s lets the menu make its first selection.
        Driver.Run(0.3f);
        return system;
    }

    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    static void Stick(float x, float y, bool dPad = false)
    {
        if (dPad) GamePad.SetDPad(PlayerIndex.One, new Vector2(x, y));
        else GamePad.SetLeftStick(PlayerIndex.One, new Vector2(x, y));
        Driver.Step();
        // Reset clears every input, so the stick or D-pad push lasts exactly one frame.
        GamePad.Reset();
        Driver.Run(0.3f);
    }

    [Fact]
    public void ThePadMovesTheMenuSelectionAndPressesItsButtonButWaitsForMenuScript()
    {
        GameObject menu = Obj("Controls");
        Button[] buttons = Enumerable.Range(0, 3).Select(i => Add<Button>(Child(menu, "Button" + i))).ToArray();
        int pressed = -1;
        buttons[2].onClick.AddListener(() => pressed = 2);
        var script = menu.AddComponent<MenuScript>();
        Set(PadMenu(menu, buttons), "menuScript", script);
        Assert.Same(buttons[0].gameObject, Selected);
        // Down moves from button 0 to 1. Up goes back to 0, and a D-pad up from the top wraps to
        // button 2.
        Stick(0, -1);
        Assert.Same(buttons[1].gameObject, Selected);
        Stick(0, 1);
        Stick(0, 1, dPad: true);
        Assert.Same(buttons[2].gameObject, Selected);
        Pad(CButton.A);
        Assert.Equal(2, pressed);

        // While a key assignment waits, stick moves leave the selection where it is.
        script.StartKeyAssignment("jumpKey");
        Stick(0, -1);
        Assert.Same(buttons[2].gameObject, Selected);
        script.waitingForKey = false;
        script.StartButtonAssignment("controllerJump");
        // While a button assignment waits, B neither closes the menu nor ends the wait.
        Pad(CButton.B);
        Assert.True(menu.activeSelf && script.waitingForButton);
    }

    [Fact]
    public void ThePadMovesSlidersAndBacksOutOfTheMenu()
    {
        GameObject audio = Obj("Audio"), settings = Scenes.Obj("SettingsMenu");
        Slider[] sliders = { Add<Slider>(Child(audio, "Music")), Add<Slider>(Child(audio, "Effects")) };
        sliders[1].value = 0.98f;
        MenuEventSystem system = PadMenu(audio, sliders, true);
        Set(system, "menuToRevert", settings);
        Set(system, "menusToOff", new[] { audio });
        // One push right moves a slider by 0.05. The second slider starts at 0.98, and the same
        // push is clamped at 1.
        Stick(1, 0);
        Assert.Equal(0.05f, sliders[0].value, 3);
        Stick(0, -1);
        Stick(1, 0, dPad: true);
        Assert.Equal(1f, sliders[1].value);
        // B reopens the settings menu and switches off the menus listed in menusToOff.
        Pad(CButton.B);
        Assert.True(settings.activeSelf && !audio.activeSelf);
    }

    [Fact]
    public void AudioPlayerPlaysAtTheStoredVolumeAndGoesAsSelfDestructDoesAndSoundOnStartPlays()
    {
        // The hosted lobby supplies the AudioManager whose "Heal" sound SoundOnStart plays.
        HostedLobby();
        var sound = Obj("Jingle").AddComponent<SoundOnStart>();
        sound.soundToPlay = "Heal";
        sound.gameObject.AddComponent<SelfDestruct>().destroyTimer = 0.5f;
        Live(sound);
        PlayerPrefs.SetFloat("soundEffectVolume", 0.5f);
        var player = Obj("Shot").AddComponent<AudioPlayer>();
        player.shootSound = player.gameObject.AddComponent<AudioSource>();
        player.shootSound.volume = 0.8f;
        player.selfDestructTime = 2;
        Live(player);
        Driver.Step();
        // The stored effect volume of 0.5 times the source's 0.8 gives 0.4.
        Assert.True(player.shootSound.isPlaying && player.shootSound.volume == 0.4f && Source("Heal").isPlaying);
        Driver.Run(0.5f);
        // SelfDestruct removes the jingle after 0.5 s. The audio player only goes after its 2 s
        // self-destruct time.
        Assert.True(sound == null && player != null);
        Driver.Run(1.5f);
        Assert.True(player == null);
    }

    // ---- tutorial flow ----

    [Fact]
    public void TheTutorialMasterPausesRewardsKillsShownByQiTextAndEndsTheGameOnDeath()
    {
        PlayerStatsTutorial player = FlowScenes.Tutorial();
        Transform menu = GameMasterTutorial.gm.uiMenu;
        // Pad two's Start does not open the tutorial menu; pad one's does.
        Pad(CButton.Start, PlayerIndex.Two);
        Assert.False(menu.gameObject.activeSelf);
        Pad(CButton.Start);
        Assert.True(menu.gameObject.activeSelf && menu.Find("EscMenu").gameObject.activeSelf);
        Tap(KeyCode.Escape);
        Assert.False(menu.gameObject.activeSelf);

        Text qi = Live(Obj("Qi").AddComponent<Text>());
        // QiTextTutorial is expected to show the player's qi as text, "3" after the kill.
        qi.gameObject.AddComponent<QiTextTutorial>();
        var enemy = Obj("Bandit").AddComponent<EnemyTutorial>();
        enemy.deathParticles = Driver.Prefab("DeathParticles").transform;
        enemy.qiDrop = 3;
        GameMasterTutorial.KILLEnemy(enemy, "Bandit", 1);
        Driver.Steps(2);
        Assert.True(enemy == null && player.qi == 3 && qi.text == "3" && GameObject.Find("DeathParticles(Clone)") != null);
        Assert.Equal("Bandit", GameObject.Find("UIOverlay/EnemyKill").GetComponent<Text>().text);

        // Losing all 3 health destroys the tutorial player, where Level1 only deactivates it, and
        // brings up the game-over UI.
        player.LoseHealth(3);
        Driver.Step();
        Assert.True(player == null && GameObject.Find("PlayerDeath(Clone)") != null && GameOverUI.activeSelf);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void TheTutorialCameraPansToTheNextZoneAndMakesItsShops()
    {
        PlayerStatsTutorial player = FlowScenes.Tutorial();
        player.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        player.gameObject.AddComponent<BoxCollider2D>();
        // The player starts far from both zones, at one health.
        player.transform.position = new Vector3(100, 0, 0);
        player.curHealth = 1;
        var cards = new GameObject("PickupDatabase").AddComponent<PickupDatabase>();
        cards.WeaponDatabase = new() { Driver.Prefab("Gun") };
        cards.StatDatabase = new() { Driver.Prefab("Boost") };
        GameObject cam = Obj("PublicCamera"), mover = Child(cam, "ZoneMover");
        var camera = cam.AddComponent<PublicCameraTutorial>();
        Set(camera, "camAnim", cam.AddComponent<Animator>());
        Set(camera, "zoneMover", mover.AddComponent<ZoneMoverTutorial>());
        Set(mover.GetComponent<ZoneMoverTutorial>(), "publicCamera", camera);
        mover.AddComponent<BoxCollider2D>().isTrigger = true;
        camera.panSpeed = 0.5f;
        // Zones at x 4 and 8 become the camera spots, each zone using its own transform as its
        // only pickup spot.
        camera.cameraSpots = new[] { 4, 8 }.Select(x => Live(Obj("Zone", x).AddComponent<ShopZone>()).transform).ToList();
        camera.cameraSpots.ForEach(spot => spot.GetComponent<ShopZone>().pickupSpots = new[] { spot });
        Live(camera);
        Driver.Step();
        // A target of -1 means no zone has been reached yet.
        Assert.Equal(-1, camera.cameraTarget);

        // After visiting x 0, 4, 100 and 4 again, the camera targets spot 1 and sits at x 8. One
        // card is made at each zone, and the player is healed to full.
        foreach (float x in new[] { 0f, 4f, 100f, 4f })
        {
            player.transform.position = new Vector3(x, 0, 0);
            Driver.Run(0.3f);
        }
        Assert.True(camera.cameraTarget == 1 && cam.transform.position.x == 8);
        Assert.Equal(new Vector3(4, 0, 0), GameObject.Find("Gun(Clone)").transform.position);
        Assert.Equal(new Vector3(8, 0, 0), GameObject.Find("Boost(Clone)").transform.position);
        Assert.Equal(player.maxHealth, player.curHealth);
        Assert.Empty(Driver.Errors);
    }

    [Theory]
    [InlineData(0, 1, false)]
    [InlineData(2, 0, true)]
    public void TheTutorialBackgroundMovesTheTimeOfDayAndPlacesCliffsAndLighting(int time, int next, bool boss)
    {
        FlowScenes.Tutorial();
        // The time of day advances by one and wraps over three values: 0 becomes 1 and 2 becomes
        // 0.
        GameMasterTutorial.gm.timeOfDay = time;
        GameObject camera = Obj("Camera");
        Set(camera.AddComponent<Camera2DFollow>(), "camAnim", camera.AddComponent<Animator>());
        camera.SetActive(true);
        var background = Obj("Background").AddComponent<BackgroundTutorial>();
        string[] times = { "Noon", "Dawn", "Night" };
        background.lightings = times.Select(t => { GameObject l = Driver.Prefab(t); l.AddComponent<Sky>(); return l; }).ToArray();
        background.pinkCliffs = new[] { Driver.Prefab("PinkCliff") };
        background.redCliffs = new[] { Driver.Prefab("RedCliff") };
        background.bossLevel = boss;
        // A lighting child left from before must be gone after the background starts.
        GameObject old = Child(background.gameObject, "Dawn");
        Live(background);
        Driver.Step();
        Assert.True(GameMasterTutorial.gm.timeOfDay == next && old == null);
        Assert.True(GameObject.Find("PinkCliff(Clone)").transform.localPosition.y == -13.3f);
        Assert.True(GameObject.Find("RedCliff(Clone)").transform.localPosition.y == -36.9f);
        // The lighting for the new time of day is made under the camera at a local z of 10.8 and
        // carries the boss flag.
        Transform light = camera.transform.Find(times[next] + "(Clone)");
        Assert.True(light.localPosition.z == 10.8f && light.GetComponent<Sky>().bossLevel == boss);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void TutorialGameOverAfterARealDeathCountsDownAndReloadsTheTutorial()
    {
        PlayerStatsTutorial player = FlowScenes.Tutorial();
        var ui = GameOverUI.AddComponent<GameOverUITutorial>();
        ui.returnLobbyCounterText = GameOverUI.AddComponent<Text>();
        GameObject hud = GameObject.Find("UIOverlay");
        // Keeping the HUD across loads makes its removal through thingsToDelete visible after the
        // reload.
        Object.DontDestroyOnLoad(hud);
        ui.thingsToDelete = new[] { hud };
        Music();
        player.LoseHealth(3);
        Driver.Run(1.5f);
        Assert.Equal("3", ui.returnLobbyCounterText.text);
        Assert.True(player == null && Source("GameOver").isPlaying && !MusicOn);
        // By 5.1 s in all, the Tutorial scene has been reloaded and the HUD and tutorial game
        // master are gone.
        Driver.Run(3.6f);
        Assert.Equal("Tutorial", Scene);
        Assert.True(hud == null && GameMasterTutorial.gm == null);
        Assert.Empty(Driver.Errors);
    }
}

// The tutorial scene's objects that the tutorial scripts look up, with its player; ShopCardTests uses it too.
public static class FlowScenes
{
    /// <summary>
    /// First, unlike Playing's Single, takes the first matching child and tolerates duplicates.
    /// </summary>
    public static AudioSource Source(string sound) =>
        AudioManager.instance.transform.Cast<Transform>().First(t => t.name.EndsWith("_" + sound)).GetComponent<AudioSource>();

    public static PlayerStatsTutorial Tutorial()
    {
        // The scene only loads on a later frame, hence the step before anything is built.
        SceneManager.LoadScene("Tutorial");
        Driver.Step();
        // only the tutorial's own game master and player stats are there
        GameMaster.gm = null;
        PlayerStats.instance = null;
        GameObject audio = Scenes.Obj("AudioManager");
        string[] names = { "WildWestChineseSong", "MenuButtonPress", "GameOver" };
        // Of the three sounds, only the first is flagged as music.
        audio.AddComponent<AudioManager>().sounds = names.Select((n, i) => new Sound { name = n, isMusic = i == 0 }).ToArray();
        audio.SetActive(true);
        Scenes.UIOverlay();
        GameObject gm = Scenes.Obj("_GM");
        var master = gm.AddComponent<GameMasterTutorial>();
        master.deathPrefab = Driver.Prefab("PlayerDeath");
        Scenes.Set(master, "gameOverUI", Scenes.Child(gm, "GameOverUI"));
        // The game-over child is hidden before _GM is activated, so the game master starts with it
        // off.
        gm.transform.Find("GameOverUI").gameObject.SetActive(false);
        gm.SetActive(true);

        GameObject p = Scenes.Obj("Player");
        p.tag = "Player";
        var stats = p.AddComponent<PlayerStatsTutorial>();
        stats.playerAnim = p.AddComponent<Animator>();
        stats.heart = Driver.Prefab("Heart");
        stats.heart.AddComponent<Animator>();
        stats.partController = p.AddComponent<ParticleControllerTutorial>();
        // Unlike EnemyTests' helper, each of the eight particle slots gets its own child
        // ParticleSystem.
        stats.partController.particles = Enumerable.Range(0, 8).Select(i => Scenes.Add<ParticleSystem>(Scenes.Child(p, "Particle" + i))).ToArray();
        p.SetActive(true);
        // One more step lets the tutorial player's start-up run before the stats are returned.
        Driver.Step();
        return stats;
    }
}
