/*
 * When the scene starts, asks every player listed by GameMaster to respawn through its
 * PlayerSetup. It then hides the upgrade tracker's LoadingScreen child if the tracker exists.
 */
using Mirror;
using UnityEngine;

public class Respawner : MonoBehaviour
{
    GameMaster gm;
    void Start()
    {
        if (GameMaster.gm != null)
        {
            gm = GameMaster.gm;
        }
        else
        {
            Debug.LogError("game master not found");
        }

        foreach (PlayerStats player in gm.allPlayerStats)
        {
            player.GetComponent<PlayerSetup>().RespawnPlayer();
        }
        if (UpgradeSlotTracker.instance != null)
        {
            UpgradeSlotTracker.instance.transform.Find("LoadingScreen").gameObject.SetActive(false);
        }
    }    
}
