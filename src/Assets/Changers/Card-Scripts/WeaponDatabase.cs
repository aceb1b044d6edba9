/*
 * Holds the weapon objects, assigned in the Inspector, so that other code can look up a weapon
 * through this component.
 */
using UnityEngine;

public class WeaponDatabase : MonoBehaviour
{
    [Header("Weapons")]
    public GameObject Revolver;
    public GameObject Shotgun;
    public GameObject Tommygun;
    public GameObject GoldenRevolver;
    public GameObject GrenadeLauncher;
    public GameObject ChargeLaser;
    public GameObject RPG;
    public GameObject ThrowingKnife;
    public GameObject QiBlaster;
    public GameObject Winchester;
    public GameObject Anvil;
    public GameObject BuddahPalm;
    public GameObject FartGun;
    public GameObject FireCracker;
    public GameObject GuanDao;
    public GameObject M8;
    public GameObject MaJiangLauncher;
    public GameObject PiPa;
    public GameObject RainbowShooter;
    public GameObject RayGun;
}
