using Mirror;
using UnityEngine;
using UnityEngine.UI;

// The player of one connection while in the lobby (NetworkManagerLobby spawns it); it is kept into the level scene,
// where NetworkManagerLobby.SpawnPlayers replaces it with the game player
public class NetworkRoomPlayerLobby : NetworkBehaviour
{
    [Header("UI")]
    public Button startGameButton;

    [SyncVar] public string DisplayName = "Player";
    [SyncVar] public int zoneChoice;

    private bool isLeader;
    public bool IsLeader
    {
        get { return isLeader; }
        set
        {
            isLeader = value;
            startGameButton.gameObject.SetActive(value);
        }
    }

    private void Start()
    {
        DontDestroyOnLoad(gameObject);

        NetworkManagerLobby.instance.RoomPlayers.Add(this);
        NetworkManagerLobby.instance.NotifyPlayersOfReadyState();
    }

    private void OnDestroy()
    {
        NetworkManagerLobby.instance.RoomPlayers.Remove(this);
        NetworkManagerLobby.instance.NotifyPlayersOfReadyState();
    }

    public void HandleReadyToStart(bool readyToStart)
    {
        if (!isLeader) { return; }

        startGameButton.interactable = readyToStart;
    }

    // The leader's start button
    public void CmdStartGame()
    {
        if (!isLeader) { return; }

        NetworkManagerLobby.instance.StartGame(zoneChoice);
    }
}
