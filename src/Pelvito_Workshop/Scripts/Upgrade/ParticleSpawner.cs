/*
 * Plays all listed particle systems whenever the object gets enabled.
 */
using UnityEngine;

public class ParticleSpawner : MonoBehaviour {

	public ParticleSystem[] particles;

	void OnEnable()
	{
		foreach (ParticleSystem particle in particles)
		{
			particle.Play();
		}
	}
}
