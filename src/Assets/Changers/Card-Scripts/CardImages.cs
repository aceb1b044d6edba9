/*
 * Holds Inspector-assigned UI objects, one for each weapon and ability card image. Other code can
 * read them to show the matching card. The class contains no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardImages : MonoBehaviour
{
    [Header("All Weapons")]
    public GameObject RevolverUI;
    public GameObject ShotgunUI;
    public GameObject SniperUI;
    public GameObject TommygunUI;
    public GameObject GoldenRevolverUI;
    public GameObject GrenadeLauncherUI;
    public GameObject ChargeLaserUI;
    public GameObject RPGUI;
    public GameObject ThrowingKnifeUI;
    public GameObject QiBlasterUI;
    public GameObject WinchesterUI;
    public GameObject AnvilUI;
    public GameObject BuddahPalmUI;
    public GameObject FartGunUI;
    public GameObject FireCrackerUI;
    public GameObject GuanDaoUI;
    public GameObject M8UI;
    public GameObject MaJiangLauncherUI;
    public GameObject PiPaUI;
    public GameObject RainbowShooterUI;
    public GameObject RayGunUI;

    [Header("All Abilities")]
    public GameObject umbrella;
    public GameObject wallman;

}
