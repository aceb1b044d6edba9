using UnityEngine;

//this script is on the lobby's menu, where players join with their controllers
public class MainMenu : MonoBehaviour
{
    //called by ControllerCreator when the first player presses again: hosts the lobby
    public void HostLobby()
    {
        NetworkManagerLobby.instance.StartHost();
    }
}
