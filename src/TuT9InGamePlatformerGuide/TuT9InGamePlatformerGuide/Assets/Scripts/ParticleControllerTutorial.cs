using UnityEngine;

public class ParticleControllerTutorial : MonoBehaviour
{
    // 0 dash kick, 1 running dust, 2 landing, 3 left wall, 4 right wall, 5 jump, 6 qi gain, 7 heal
    public ParticleSystem[] particles;

    // 0 hit effect
    public GameObject[] spawnObjects;

    public void PlayParticle(int i)
    {
        particles[i].Play();
    }

    public void StopParticle(int i)
    {
        particles[i].Stop();
    }

    // 8 normal, 15 dropping through platforms, 20 dashing
    public void ChangeLayer(int layer)
    {
        gameObject.layer = layer;
    }

    public void SpawnObject(int i)
    {
        Instantiate(spawnObjects[i], transform.position, transform.rotation);
    }
}
