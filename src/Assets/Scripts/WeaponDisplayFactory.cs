/*
 * Spawns, as a child of this object, the display prefab that matches the local player's first
 * weapon. Start reads PlayerStats.instance.Weapon1 once and compares its GameObject name with a
 * fixed set of strings. It then instantiates the prefab from the matching public field, and a name
 * with no match spawns nothing.
 */
using UnityEngine;

public class WeaponDisplayFactory : MonoBehaviour
{
    /// <summary>
    /// Display prefabs are assigned in the Inspector, and each one is used only by the Start branch
    /// whose string matches. Instantiate throws if that branch's field is left empty.
    /// </summary>
    public GameObject GrenadeLauncher;
    public GameObject Knife;
    public GameObject RPG;
    public GameObject Shotgun;
    public GameObject Tommygun;
    public GameObject GoldenRevolver;
    public GameObject Winchester;
    public GameObject M8;
    public GameObject Anvil;
    public GameObject FartGun;
    public GameObject RayGun;
    public GameObject FireCracker;
    public GameObject PiPa;
    public GameObject RainbowShooter;
    public GameObject MaJiangLauncher;
    /// <summary>
    /// Runs once, so PlayerStats.instance and its Weapon1 must already be set, because neither is
    /// null-checked here. A weapon change after Start does not change what this object shows.
    /// </summary>
    private void Start()
    {
        if (PlayerStats.instance.Weapon1.gameObject.name == "GrenadeLauncher")
        {
            Instantiate(GrenadeLauncher, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "ThrowingKnife")
        {
            // The weapon named ThrowingKnife maps to the Knife field, so here the string and the
            // field name differ.
            Instantiate(Knife, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "RPG")
        {
            Instantiate(RPG, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "Shotgun")
        {
            Instantiate(Shotgun, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "Tommygun")
        {
            Instantiate(Tommygun, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "GoldenRevolver")
        {
            Instantiate(GoldenRevolver, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "Winchester")
        {
            Instantiate(Winchester, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "M8")
        {
            Instantiate(M8, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "Anvil")
        {
            Instantiate(Anvil, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "FartGun")
        {
            Instantiate(FartGun, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "RayGun")
        {
            Instantiate(RayGun, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "FireCracker")
        {
            Instantiate(FireCracker, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "PiPa")
        {
            Instantiate(PiPa, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "RainbowShooter")
        {
            Instantiate(RainbowShooter, transform);
        }
        else if (PlayerStats.instance.Weapon1.gameObject.name == "MaJiangLauncher")
        {
            Instantiate(MaJiangLauncher, transform);
        }
    }
}
