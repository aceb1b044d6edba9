/*
 * Runs a networked portal that fires a burst of skulls at the closest player and then closes. The
 * server computes each aim angle and sends it by RPC, and every client spawns its own skull. Each
 * peer destroys the portal locally if the boss is gone or dead. Otherwise the server destroys it
 * over the network once the burst has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class BullKingPortal : NetworkBehaviour
{
    public GameObject skull;

    public FindClosest findClosest;
    public ParticleSystem spiritPortal;

    private float selfDestructTime;

    private Enemy bossEnemy;

    void Start()
    {
        // A 100-second fallback lifetime, replaced by a short one when the burst ends.
        selfDestructTime = Time.time + 100;
        StartCoroutine(SkullBlast(findClosest.closestPlayer));

        bossEnemy = BullKingBossAi.instance.GetComponent<Enemy>();
    }


    IEnumerator SkullBlast(GameObject closestPlayer)
    {
        yield return new WaitForSeconds(1f);

        // Six shots 0.5 s apart after a 1 s delay. The loop ends about 4 s after spawn, and the
        // portal is destroyed about 2 s later.
        for (int i = 0; i < 6; i++)
        {
            if (isServer)
            {
                
                // The target is read fresh from findClosest on every shot, so the aim follows
                // whichever player is closest at that moment.
                Vector3 playerDistance = findClosest.closestPlayer.transform.position - transform.position;
                playerDistance.Normalize();
                float aimDir = Mathf.Atan2(playerDistance.y, playerDistance.x) * Mathf.Rad2Deg;

                RpcSpawnSkull(aimDir);
            }
            yield return new WaitForSeconds(0.5f);
        }

        selfDestructTime = Time.time + 2;

        spiritPortal.Stop();
    }

    [ClientRpc]
    void RpcSpawnSkull(float aim)
    {
        GameObject Skull = Instantiate(skull, transform.position, Quaternion.Euler(0, 0, aim));
        // A rotation quaternion whose y equals 1 is a half turn about the Y axis. In that case the
        // skull's sprite child is reset to no rotation.
        if (transform.rotation.y == 1f)
        {
            Skull.transform.Find("SkullSprite").rotation = Quaternion.Euler(0, 0, 0);
        }
    }


    void FixedUpdate()
    {
        if (BullKingBossAi.instance == null)
        {
            Destroy(gameObject);
        }
        else if (bossEnemy.curHealth <= 0)
        {
            Destroy(gameObject);
        }


        if (Time.time > selfDestructTime)
        {
            if (isServer)
            {
                // Only the server removes the portal across the network, and clients wait for
                // that.
                NetworkServer.Destroy(gameObject);
            }
        }

    }
}
