/*
 * Keeps one shared instance, with a newer one replacing any older one. Every physics step,
 * menusAway is set to true only when the Menu, MunitionsMarket and CardGain children are all
 * inactive, and ChargeLaserGun reads this flag to hold fire behind menus.
 */
using UnityEngine;

public class CheckMenus : MonoBehaviour
{
    public static CheckMenus instance;
    private Transform menu;
    private GameObject munitionsMarket;
    private GameObject cardGain;
    public bool menusAway;

    private void Awake()
    {
        // A newer instance destroys the older object and takes its place, instead of destroying
        // itself.
        if (instance != null)
        {
            if (instance != this)
            {
                Destroy(instance.gameObject);
                instance = this;
            }
        }
        else
        {
            instance = this;
        }
    }
    void Start()
    {
        // All three children must exist; a missing one throws here on .gameObject or, for Menu, in
        // FixedUpdate.
        menu = transform.Find("Menu");
        munitionsMarket = transform.Find("MunitionsMarket").gameObject;
        cardGain = transform.Find("CardGain").gameObject;
    }

    private void FixedUpdate()
    {
        // Because the flag updates on physics steps, a read in Update can lag one step behind a
        // menu opening or closing.
        if (!menu.gameObject.activeSelf && !munitionsMarket.activeSelf && !cardGain.activeSelf)
        {
            menusAway = true;
        }
        else
        {
            menusAway = false;
        }
    }
}
