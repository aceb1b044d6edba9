using Mirror;
using UnityEngine;

/// <summary>
/// The Cmd methods run on the server and relay through a ClientRpc, so every client plays the
/// effect. The plain methods affect only this instance. Indexes must follow the array orders listed
/// below.
/// </summary>
public class ParticleController : NetworkBehaviour
{
    // 0 dash kick, 1 running dust, 2 landing, 3 left wall, 4 right wall, 5 jump, 6 qi gain, 7 heal, 8 rope hand dust
    public ParticleSystem[] particles;

    // 0 footstep, 1 dash swoosh, 2 landing
    public string[] sounds = { "FootStep", "Swoosh", "LandingFootsteps" };

    // 0 hit effect
    public GameObject[] spawnObjects;

    [Command]
    public void CmdPlayParticle(int i)
    {
        RpcPlayParticle(i);
    }

    [ClientRpc]
    void RpcPlayParticle(int i)
    {
        PlayParticle(i);
    }

    public void PlayParticle(int i)
    {
        // There is no bounds check; an index outside the array throws.
        particles[i].Play();
    }

    [Command]
    public void CmdStopParticle(int i)
    {
        RpcStopParticle(i);
    }

    [ClientRpc]
    void RpcStopParticle(int i)
    {
        StopParticle(i);
    }

    public void StopParticle(int i)
    {
        particles[i].Stop();
    }

    // 8 normal, 15 dropping through platforms, 20 dashing
    [Command]
    public void CmdChangeLayer(int layer)
    {
        RpcChangeLayer(layer);
    }

    [ClientRpc]
    void RpcChangeLayer(int layer)
    {
        ChangeLayer(layer);
    }

    public void ChangeLayer(int layer)
    {
        gameObject.layer = layer;
    }

    /// <summary>
    /// Sound is played locally only and is not sent over the network.
    /// </summary>
    public void PlaySound(int i)
    {
        AudioManager.instance.PlaySound(sounds[i]);
    }

    [Command]
    public void CmdSpawnObject(int i)
    {
        // The object is created on the server and replicated by NetworkServer.Spawn. The prefab
        // must be a registered network prefab.
        GameObject spawned = Instantiate(spawnObjects[i], transform.position, transform.rotation);
        NetworkServer.Spawn(spawned);
    }
}
