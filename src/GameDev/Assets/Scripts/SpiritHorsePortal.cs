/*
 * Networked portal that releases a horse after a delay. Only the server checks the spawn timer and
 * sends a single RpcSpawnHorse; each client then instantiates its own horse moving left or right
 * at horseSpeed. The server also destroys the portal across the network as soon as the public
 * camera pans. The particle systems stop on every instance independently once particleStop seconds
 * have passed since Start.
 */
using Mirror;
using UnityEngine;

public class SpiritHorsePortal : NetworkBehaviour
{
    public int horseSpeed = 30;
    public int spawnTime = 5;
    public GameObject horsePrefab;
    public Transform horseSpot;
    public ParticleSystem[] particleSys;
    public float particleStop = 2f;
    public bool facingLeft;
    float spawnOnTime;
    float particleStopTime;
    bool spawned;
    bool particleStopped;
    void Start()
    {
        // Portals that do not face left are mirrored by a 180 degree turn around y.
        if (facingLeft == false)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        spawnOnTime = Time.time + spawnTime;
        particleStopTime = Time.time + particleStop;
    }
    private void FixedUpdate()
    {
        if (isServer)
        {
            // The spawned flag limits each portal to one RPC.
            if (spawned == false && Time.time >= spawnOnTime)
            {
                if (facingLeft == true)
                {
                    // 0 means spawn leftward, 1 rightward.
                    RpcSpawnHorse(0);
                }
                else
                {
                    RpcSpawnHorse(1);
                }

                spawned = true;
            }

            if(PublicCamera.instance != null && PublicCamera.instance.panning == true)
            {
                NetworkServer.Destroy(this.gameObject);
            }
        }
        // Runs on server and clients alike, because the particles are local visuals.
        if (particleStopped == false && Time.time >= particleStopTime)
        {
            foreach (ParticleSystem particle in particleSys)
            {
                particle.Stop();
            }
            particleStopped = true;
        }
    }
    [ClientRpc]
    void RpcSpawnHorse(int i)
    {
        if(i == 0)
        {
            var horse = Instantiate(horsePrefab, horseSpot.position, Quaternion.Euler(0, 0, 0));
            horse.GetComponent<RigidBodyMover>().velocity = new Vector2(-horseSpeed, 0);
        }
        else
        {
            // Repeats the mirror turn from Start on the receiving instance before spawning the
            // rightward horse.
            transform.rotation = Quaternion.Euler(0, 180, 0);
            var horse = Instantiate(horsePrefab, horseSpot.position, Quaternion.Euler(0, 180, 0));
            horse.GetComponent<RigidBodyMover>().velocity = new Vector2(horseSpeed, 0);
        }
    }
}
