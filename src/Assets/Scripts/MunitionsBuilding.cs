using UnityEngine;

// The munitions building; opened once a new weapon has opened the munitions market (ChangeWeapon)
public class MunitionsBuilding : MonoBehaviour
{
    public static MunitionsBuilding instance;

    [HideInInspector]
    public bool opened;

    private void Awake()
    {
        instance = this;
    }
}
