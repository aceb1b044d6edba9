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

    // Heals to full and revives: at a level's start every player goes to its spawn point; at a shop only a dead one
    // moves, back to the last land it stood on
    public void RespawnPlayer(bool toSpawnPoint = true)
    {
        PlayerStats stats = GetComponent<PlayerStats>();
        bool wasDead = !stats.alive;
        stats.alive = true;
        stats.curHealth = stats.maxHealth;

        // A player who died in the water must not come back floating
        PlatformerCharacter2D platChar2D = GetComponent<PlatformerCharacter2D>();
        if (platChar2D.drowning)
        {
            platChar2D.FloatInWater(false);
        }

        if (toSpawnPoint)
        {
            transform.position = GameObject.Find("SpawnPoints").transform.Find("SpawnPoint_0").position;
        }
        else if (wasDead)
        {
            transform.position = platChar2D.lastLandPosition;
        }
        gameObject.SetActive(true);
    }
}
