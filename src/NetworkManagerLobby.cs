/*
 * Runs a Mirror lobby that keeps one live manager instance: while the server sits in the menu
 * scene, each added connection gets a room player, and the first one becomes leader. Connections
 * that arrive past maxConnections, or while another scene is active, are dropped. StartGame checks
 * a minimum player count and then switches the server scene by zone index. SpawnPlayers later
 * swaps each room player for a gameplay character, giving the local player's connection extra
 * characters for additional controllers. RoomPlayers and Players are trimmed on disconnect, and
 * sounds are stopped on scene changes, disconnects and server stop.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class NetworkManagerLobby : NetworkManager
{
    public static NetworkManagerLobby instance;
    [Header("Room")]
    [SerializeField] private NetworkRoomPlayerLobby roomPlayerPrefab = null;

    public List<NetworkRoomPlayerLobby> RoomPlayers {get;} = new List<NetworkRoomPlayerLobby>();
    
    public List<GameObject> Players = new List<GameObject>();
    
    [SerializeField] private int minPlayers = 1;
    [Scene][SerializeField] private string menuScene = string.Empty;

    [SerializeField] private GameObject playerMultiPrefab = null;

    public static event Action OnClientConnected;
    public static event Action OnClientDisconnected;

    public override void Awake()
    {
        // A newer manager replaces an existing one: the old object is destroyed and this one takes
        // its place.
        if (instance != null)
        {
            if( instance != this ) {
                Destroy(instance.gameObject);
                instance = this;
                singleton = null;   // else base.Awake keeps the old manager and destroys this one
                Debug.Log("New NetworkManagerLobby Destroyed");
            }
        } 
        else
        {
            instance = this;
        }
        base.Awake();
    }

    void FixedUpdate()
    {
        // Scenes are checked by name on every physics step, so Players is emptied each tick while
        // in the room or main menu.
        if (SceneManager.GetActiveScene().name == "MultiplayerRoom" || SceneManager.GetActiveScene().name == "MainMenu")
        {
            Players.Clear();
        }
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            Destroy(this.gameObject);
        }
    }

    public void BackToLobby()
    {
        if (AudioManager.instance != null){
            AudioManager.instance.StopAllSounds();
        }
        // ControllerCreator.instance must exist here; only the audio manager is null-checked.
        ControllerCreator.instance.DestroyAllControllers();
        NetworkManager.singleton.StopHost();
    }

    public void RemoveRoomPlayers()
    {
        // Each room player's object is destroyed before the list is emptied, so no destroyed
        // entries remain.
        for (var i = RoomPlayers.Count - 1; i >= 0; i--)
        {
            Destroy(RoomPlayers[i].gameObject);
        }
        RoomPlayers.Clear();
    }

    public void SpawnPlayers()
    {
        // Every character spawns at SpawnPoint_0 and is bound to controllers[0]. For example, with
        // three controllers and one remote client, the local player's connection gets its main
        // character plus extras numbered 1 and 2, and the remote client gets only its main
        // character.
        for (var i = RoomPlayers.Count - 1; i >= 0; i--)
        {
            var  conn = RoomPlayers[i].connectionToClient;
            var gameplayerInstance = Instantiate(playerMultiPrefab, GameObject.Find("SpawnPoints").transform.Find("SpawnPoint_0").position, transform.rotation);
            var playerSetup = gameplayerInstance.GetComponent<PlayerSetup>();
            playerSetup.displayName = RoomPlayers[i].DisplayName;
            playerSetup.zoneChoice = RoomPlayers[i].zoneChoice;
            playerSetup.playerNumber = 0;
            // The room player is replaced without keeping it as an owned object, so conn.identity
            // now refers to the new character.
            NetworkServer.ReplacePlayerForConnection(conn, gameplayerInstance.gameObject, false);
            Players.Add(gameplayerInstance);
            gameplayerInstance.GetComponent<PlatformerCharacter2D>().controllerManager = ControllerCreator.instance.controllers[0].GetComponent<ControllerManager>();
            gameplayerInstance.GetComponent<ShootCheck>().controllerManager = ControllerCreator.instance.controllers[0].GetComponent<ControllerManager>();
            if (conn.identity.isLocalPlayer)
            {
                for (int j = 1; j < ControllerCreator.instance.controllers.Count; j++)
                {
                    var gameplayerInstance2 = Instantiate(playerMultiPrefab, GameObject.Find("SpawnPoints").transform.Find("SpawnPoint_0").position, transform.rotation);
                    gameplayerInstance2.GetComponent<PlatformerCharacter2D>().controllerManager = ControllerCreator.instance.controllers[j].GetComponent<ControllerManager>();
                    gameplayerInstance2.GetComponent<ShootCheck>().controllerManager = ControllerCreator.instance.controllers[j].GetComponent<ControllerManager>();
                    gameplayerInstance2.GetComponent<PlayerSetup>().playerNumber = j;
                    // Extras are spawned with authority for this connection but are not added to
                    // Players.
                    NetworkServer.Spawn(gameplayerInstance2, conn);
                }
            }
        }
        // The creator is destroyed only after the loop, because every binding above reads its
        // controllers list.
        Destroy(ControllerCreator.instance.gameObject);
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        base.OnClientConnect(conn);
        OnClientConnected?.Invoke();
    }

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        if (AudioManager.instance != null){
            AudioManager.instance.StopAllSounds();
        }
        base.OnClientDisconnect(conn);
        OnClientDisconnected?.Invoke();
    }

    public override void OnClientChangeScene(string newSceneName, SceneOperation sceneOperation, bool customHandling)
    {
        if (AudioManager.instance != null){
            AudioManager.instance.StopAllSounds();
        }
        base.OnClientChangeScene(newSceneName, sceneOperation, customHandling);
    }
    
    public override void OnServerConnect(NetworkConnection conn)
    {
        // numPlayers counts connections that already have a player object.
        if (numPlayers >= maxConnections)
        {
            conn.Disconnect();
            return;
        }
        
        // menuScene holds a scene path, so the comparison uses path rather than name.
        if(SceneManager.GetActiveScene().path != menuScene){
            conn.Disconnect();
            return;
        }
    }

    public override void OnServerAddPlayer(NetworkConnection conn)
    {
        if (SceneManager.GetActiveScene().path == menuScene)
        {
            // Leadership depends only on RoomPlayers being empty at the moment this player is
            // added.
            bool isLeader = RoomPlayers.Count == 0;
            NetworkRoomPlayerLobby roomPlayerInstance = Instantiate(roomPlayerPrefab);
            roomPlayerInstance.IsLeader = isLeader;
            NetworkServer.AddPlayerForConnection(conn, roomPlayerInstance.gameObject);
        }
    }

    public override void OnServerDisconnect(NetworkConnection conn)
    {
        // identity is null when no player object was ever added for this connection.
        if (conn.identity != null)
        {
            var player = conn.identity.gameObject;
            if (player.GetComponent<NetworkRoomPlayerLobby>() != null)
            {
                var roomPlayer = conn.identity.GetComponent<NetworkRoomPlayerLobby>();
                RoomPlayers.Remove(roomPlayer);

                // Remaining room players re-evaluate readiness now that the count has dropped.
                NotifyPlayersOfReadyState();
            } 
            else if (player.GetComponent<PlayerStats>() != null)
            {
                Players.Remove(player);
            }
        }
        // Base handling runs last, so the player object is still reachable above.
        base.OnServerDisconnect(conn);
    }

    public override void OnStopServer()
    {
        if (AudioManager.instance != null){
            AudioManager.instance.StopAllSounds();
        }
        // Only RoomPlayers is cleared; Players is left for FixedUpdate to empty.
        RoomPlayers.Clear();
    }

    public void NotifyPlayersOfReadyState()
    {
        foreach( var player in RoomPlayers)
        {
            player.HandleReadyToStart(IsReadyToStart());
        }
    }

    private bool IsReadyToStart()
    {
        // With minPlayers at its default of 1, a lone host is already ready.
        if (numPlayers < minPlayers){
            return false;
        }

        return true;
    }

    public void StartGame(int zoneChoice)
    {
        if (SceneManager.GetActiveScene().path == menuScene)
        {
            if (!IsReadyToStart()) {return;}

            // Zone 0 loads Level1, zone 1 loads A49Level1, and any other value changes nothing.
            if (zoneChoice == 0)
            {
                ServerChangeScene("Level1");
            } 
            else if (zoneChoice == 1)
            {
                ServerChangeScene("A49Level1");
            }
        }
    }

    public override void ServerChangeScene(string newSceneName)
    {
        if (AudioManager.instance != null){
            AudioManager.instance.StopAllSounds();
        }
        base.ServerChangeScene(newSceneName);
    }
}
