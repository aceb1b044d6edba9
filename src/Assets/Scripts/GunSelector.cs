using UnityEngine;
using Mirror;

public class GunSelector : NetworkBehaviour
{
    public GunRotation gunRotation;
    public PlayerStats stats;

    // Start is called before the first frame update
    void Start()
    {
        if (stats.Weapon1 != null)
        {
            //create gun
            GameObject weaponPrefab = Instantiate(stats.Weapon1, gunRotation.transform.position, gunRotation.transform.rotation, gunRotation.transform);

            //dont use other clients local versions
            if(!hasAuthority)
            {
                // Only the owning peer points barrelStart at its own gun's barrel.
                return;
            }

            //set barrel start
            gunRotation.barrelStart = weaponPrefab.transform.Find("BarrelStart");
        }
    }
}
