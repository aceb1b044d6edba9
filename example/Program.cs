/*
 * Runs the game through Driver frames: it resets to MultiplayerRoom, hooks Scenes.Loaded, builds
 * the lobby, taps Return twice, clicks the leader's start button and requires Level1. There it
 * holds D, then Space, then aims the mouse at the tagged enemy and holds the left button, printing
 * the state after each step. It returns 0 only if the enemy lost health or is gone and
 * Driver.Errors stays empty.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: plays Unity's part (the scenes' objects, frames, the player's keys and mouse) from the lobby into Level1.
public static class Program
{
    static int Main()
    {
        Driver.Reset("MultiplayerRoom");
        // Subscribed before the game starts so the handler sees the Level1 load, which completes
        // at the end of a Driver frame.
        SceneManager.sceneLoaded += Scenes.Loaded;
        Scenes.Lobby();
        Driver.Run(0.5f);

        Tap(KeyCode.Return);
        Print("a key joins the keyboard player");
        Driver.Run(0.5f);

        Tap(KeyCode.Return);
        NetworkRoomPlayerLobby room = NetworkManagerLobby.instance.RoomPlayers.Count > 0 ? NetworkManagerLobby.instance.RoomPlayers[0] : null;
        Print("a second press hosts the lobby; room player is leader: " + (room != null && room.IsLeader));
        if (room == null) return 1;

        // Clicking reaches CmdStartGame only through this listener, and CmdStartGame does nothing
        // unless this room player is leader.
        room.startGameButton.onClick.AddListener(room.CmdStartGame);
        room.startGameButton.onClick.Invoke();
        Driver.Run(0.5f);
        Print("the leader starts the game");
        // Read only after frames have run, since LoadScene completes at the end of a frame.
        if (SceneManager.GetActiveScene().name != "Level1") return 1;

        Enemy enemy = GameObject.FindGameObjectWithTag("Enemy").GetComponent<Enemy>();
        int startHealth = enemy.curHealth;
        Driver.Press(KeyCode.D);
        Driver.Run(0.5f);
        Print("runs right");
        Driver.Release(KeyCode.D);
        Driver.Press(KeyCode.Space);
        Driver.Run(0.3f);
        Driver.Release(KeyCode.Space);
        Print("jumps");
        Driver.Run(1.5f);
        Print("lands");

        // aim the mouse at the enemy and shoot
        Driver.mousePosition = ScreenPoint(enemy.transform.position);
        Driver.PressMouse(0);
        Driver.Run(1f);
        Driver.ReleaseMouse(0);
        Driver.Run(0.5f);
        Print("shoots at the enemy");

        bool hit = enemy == null || enemy.curHealth < startHealth;
        Console.WriteLine(hit ? "The enemy was hit." : "The enemy was not hit.");
        return hit && Driver.Errors.Count == 0 ? 0 : 1;
    }

    // Where a world point shows on the screen of the orthographic main camera.
    static Vector3 ScreenPoint(Vector3 world)
    {
        Camera cam = Camera.main;
        // With Screen.height 1080 and orthographicSize 5 this is 108 pixels a unit, so a point 2
        // units right of the camera on a 1920-wide screen maps to x 960 + 216 = 1176.
        float pixelsPerUnit = Screen.height / (2 * cam.orthographicSize);
        Vector3 offset = (world - cam.transform.position) * pixelsPerUnit;
        return new Vector3(Screen.width / 2f + offset.x, Screen.height / 2f + offset.y, 0);
    }

    /// <summary>
    /// One frame with the key held, then one without, so GetKeyDown sees a single press and the
    /// next Tap counts as new.
    /// </summary>
    static void Tap(KeyCode key)
    {
        Driver.Press(key);
        Driver.Step();
        Driver.Release(key);
        Driver.Step();
    }

    static void Print(string step)
    {
        var lobby = NetworkManagerLobby.instance;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject enemy = GameObject.FindGameObjectWithTag("Enemy");
        Console.WriteLine("- " + step);
        Console.WriteLine("  scene " + SceneManager.GetActiveScene().name
            + ", controllers " + (ControllerCreator.instance != null ? ControllerCreator.instance.controllers.Count : 0)
            + ", room players " + (lobby != null ? lobby.RoomPlayers.Count : 0)
            + ", game players " + (lobby != null ? lobby.Players.Count : 0));
        if (player != null)
            Console.WriteLine("  player at " + player.transform.position + ", qi " + player.GetComponent<PlayerStats>().qi
                + ", enemy health " + (enemy != null ? enemy.GetComponent<Enemy>().curHealth.ToString() : "gone"));
    }
}
