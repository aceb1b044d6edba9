/*
 * Breaks the holder once: the broken flag makes repeat calls do nothing, while the first call
 * enables the particle spawner and destroys the object after destroyTimer seconds.
 */
using UnityEngine;

public class PickupHolder : MonoBehaviour {

	public ParticleSpawner particleSpawner;
	public float destroyTimer = 1f;
	bool broken = false;

	public void BreakHolder()
	{
		if (!broken)
		{
			broken = true;
			particleSpawner.enabled = true;
			Destroy(gameObject, destroyTimer);
		}
	}
}
