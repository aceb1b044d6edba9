using Mirror;
using UnityEngine;

public class PlayerSetup : NetworkBehaviour
{
    [SyncVar]
    public string displayName;

    // The zone the room chose to play
    [SyncVar]
    public int zoneChoice;

    // 0 for the connection's own player, then one for each extra controller
    [SyncVar]
    public int playerNumber;

    // The dead player stops acting and is hidden until they respawn
    public void PlayerDeath()
    {
        gameObject.SetActive(false);
    }

    public void RespawnPlayer()
    {
        PlayerStats stats = GetComponent<PlayerStats>();
        stats.alive = true;
        stats.curHealth = stats.maxHealth;

        // A player who died in the water must not come back floating
        PlatformerCharacter2D platChar2D = GetComponent<PlatformerCharacter2D>();
        if (platChar2D.drowning)
        {
            platChar2D.FloatInWater(false);
        }

        transform.position = GameObject.Find("SpawnPoints").transform.Find("SpawnPoint_0").position;
        gameObject.SetActive(true);
    }
}
