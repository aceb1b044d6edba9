using UnityEngine;

public class ShootCheck : MonoBehaviour
{
    public ControllerManager controllerManager;

    // Read by every gun: this player's controller wants to shoot
    [HideInInspector]
    public bool shoot;

    CheckMenus checkMenu;

    void Start()
    {
        checkMenu = GameObject.Find("UIOverlay").GetComponent<CheckMenus>();
    }

    void Update()
    {
        shoot = controllerManager.shoot1Pressed && checkMenu.menusAway;
    }
}
