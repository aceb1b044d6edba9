using System;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Builds small scenes for the tests: every test starts from an empty engine.
public abstract class TestScene : IDisposable
{
    /// <summary>
    /// The sceneLoaded handlers are added once per process; added per test, each scene load would
    /// run them several times.
    /// </summary>
    static bool hooked;

    protected TestScene()
    {
        // Every test starts by clearing what the last one left.
        Clear();
        if (hooked) return;
        hooked = true;
        SceneManager.sceneLoaded += Scenes.Loaded;
        // Level2 has its camera, ground, spawn point and Respawner built as it loads.
        SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Level2") Level2(); };
    }

    // Set by the classes whose tests all run clean: their tests also fail when a script threw.
    protected bool scriptsRunClean;

    public void Dispose()
    {
        // The errors are read before Clear resets the Driver.
        Exception[] errors = Driver.Errors.ToArray();
        Clear();
        // Checked after Clear, so the next test starts clean even when this one fails.
        if (scriptsRunClean) Assert.Empty(errors);
    }

    static void Clear()
    {
        NetworkServer.Shutdown();
        GamePad.Reset();
        Driver.Reset();
    }

    // Level1 as the lobby opens it: the host running and one keyboard player spawned by NetworkManagerLobby.SpawnPlayers.
    protected static GameObject StartLevel1()
    {
        // The room scene loads over the next frames, so the two steps come before its instances
        // are used.
        SceneManager.LoadScene("MultiplayerRoom");
        Driver.Step();
        Driver.Step();
        ControllerCreator.instance.CreateKeyboard();
        NetworkManagerLobby.instance.StartHost();
        Driver.Step();
        NetworkManagerLobby.instance.StartGame(0);
        // Three frames for Level1 to load and the player to spawn.
        Driver.Steps(3);
        // Only one keyboard player was created, so the first Player tag found is that player.
        return GameObject.FindGameObjectWithTag("Player");
    }

    // A host (server and local client) with a plain NetworkManager, for the networked scripts that act only on a server.
    protected static void Host() { new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost(); }

    // Level2 as SceneLoader.LoadNextLevel opens it: a camera, ground, its spawn point and the Respawner that places
    // the players carried over.
    static void Level2()
    {
        // Tagged MainCamera so Camera.main finds it.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        Ground(20, 0, 60, 1, Scenes.GroundLayer);
        var spawns = new GameObject("SpawnPoints");
        // At x = 30, 1.5 above the ground, whose top is at y = 0.5.
        Obj("SpawnPoint_0", 30, 1.5f, spawns.transform).SetActive(true);
        new GameObject("Respawner").AddComponent<Respawner>();
    }

    // An inactive object: its scripts get Awake only when Live() makes it active, after the test set their fields,
    // as a scene's objects arrive with their inspector values.
    protected static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        // Parented with its local values kept, then placed by world position.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    protected static T Live<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    protected static GameObject Ground(float x, float y, float width, float height = 1, int layer = 0)
    {
        var go = new GameObject("Ground");
        go.layer = layer;
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }
}
