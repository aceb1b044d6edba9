/*
 * On start, the server asks NetworkManagerLobby to spawn players, while a client has it remove its
 * room players instead.
 */
using UnityEngine;
using Mirror;
using UnityEngine.SceneManagement;

public class LevelGeneratorTrigger : NetworkBehaviour
{
    public bool area49;
    public bool killerCanyon=true;
    private void Start()
    {
        if (isServer)
        {
            NetworkManagerLobby.instance.SpawnPlayers();
        }
        else
        {
            NetworkManagerLobby.instance.RemoveRoomPlayers();

        }
    }
}
