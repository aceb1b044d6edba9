/*
 * Spawns a boss over the network once the camera's x reaches this trigger's x, then removes the
 * trigger. AccordionCamera is checked before PublicCamera and is hijacked on every peer. Spawning
 * and destruction happen only on the server, so clients keep checking until the server's destroy
 * reaches them.
 */
using Mirror;
using UnityEngine;

public class BossSpawner : NetworkBehaviour
{
    //The boss
    public GameObject bossPrefab;

    //Where they spawn
    public Transform spawnSpot;
    public Transform endSpot;

    private void FixedUpdate()
    {
        if(AccordionCamera.instance != null)
        {
            if (AccordionCamera.instance.transform.position.x >= this.transform.position.x)
            {
                AccordionCamera.instance.hijackCamera = true;
                if (!isServer) return;
                SpawnBoss();
                Destroy(this.gameObject);
            }
        }
        else if(PublicCamera.instance != null)
        {
            if (PublicCamera.instance.transform.position.x >= this.transform.position.x)
            {
                if (!isServer) return;
                SpawnBoss();
                Destroy(this.gameObject);
            }
        }
    }

    void SpawnBoss()
    {
        GameObject temp = Instantiate(bossPrefab, spawnSpot.position, this.transform.rotation);
        NetworkServer.Spawn(temp);

        // A BullKingBossAi boss gets its first mini-zone x as endSpot's x plus its gap, e.g. 40 +
        // 10 = 50.
        if(temp.GetComponent<BullKingBossAi>() != null)
        {
            BullKingBossAi bka = temp.GetComponent<BullKingBossAi>();
            bka.nextMiniZoneSpotX = (endSpot.position.x + bka.gapsBetweenMiniZones);
        }
    }
}
