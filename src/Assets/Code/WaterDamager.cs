using UnityEngine;

public class WaterDamager : MonoBehaviour
{
    public GameObject splashPrefab;

    // A splash where the bullet met the water
    public void BulletSplash(Transform bullet)
    {
        Instantiate(splashPrefab, bullet.position, Quaternion.identity);
    }
}
