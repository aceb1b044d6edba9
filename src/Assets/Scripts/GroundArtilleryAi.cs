/*
 * Stationary artillery that fires a network-spawned cannonball at a fixed pace while at least one
 * player is inside its sensor. FixedUpdate skips camera panning, non-server instances, an inactive
 * activator, a dying enemy and the startup delay. FireCannon then plays the shot animation and
 * sound on clients by RPC, books the next shot time and spawns the projectile.
 * GroundArtillerySensor keeps the player count up to date.
 */
using UnityEngine;
using Mirror;

public class GroundArtilleryAi : NetworkBehaviour
{
    public Enemy enemy;
    public Rigidbody2D rb;
    public Animator m_Anim;
    public Transform shootPoint;
    public GameObject artilleryCannonBall;
    
    private float nextTimeToShoot;
    public GameObject shootSound;
    /// <summary>
    /// Written only by GroundArtillerySensor, which adds one on each player entry and takes one
    /// away on each exit.
    /// </summary>
    [HideInInspector] public int playersInRange;
    public int shotPause = 5;
    private float startShoot;
    public int startShootTimer = 5;
    public EnemyActivator enemyActivator;

    void Start()
    {
        // Delays the first shot. With the default of 5 and spawning at Time.time 12, nothing fires
        // before 17.
        startShoot = Time.time + startShootTimer;
    }

    void FixedUpdate()
    {
        if (PublicCamera.instance != null && PublicCamera.instance.panning)
        {
            return;
        }

        if (!isServer)
        {
            return;
        }

        if(!enemyActivator.active)
        {
            return;
        }

        //if not dying and players are in range then fire when pause is done
        if (!enemy.dying && Time.time >= startShoot && playersInRange > 0 && Time.time >= nextTimeToShoot)
        {
            FireCannon();
        }
    }

    [ClientRpc] void RpcShootAnim()
    {
        m_Anim.SetTrigger("Shoot");
    }

    void FireCannon()
    {
        RpcShootAnim();
        RpcSound();

        // nextTimeToShoot starts at 0, so only startShoot holds back the first shot; each later
        // shot waits shotPause seconds, for example 17, then 22, then 27.
        nextTimeToShoot = Time.time + shotPause;
        NetworkServer.Spawn(NetworkBehaviour.Instantiate(artilleryCannonBall, shootPoint.position, shootPoint.rotation));
    }

    [ClientRpc] void RpcSound()
    {
        Instantiate(shootSound);
    }
}
