/*
 * Spawns the tutorial weapon display. Start reads PlayerStatsTutorial.instance.Weapon1 and
 * instantiates, under this transform, the prefab whose string matches that weapon's GameObject
 * name.
 */
using UnityEngine;

public class WeaponDisplayFactoryTutorial : MonoBehaviour
{
    public GameObject GrenadeLauncher;
    public GameObject Knife;
    public GameObject RPG;
    public GameObject Shotgun;
    public GameObject Tommygun;
    public GameObject GoldenRevolver;
    public GameObject Winchester;

    /// <summary>
    /// PlayerStatsTutorial.instance and its Weapon1 must exist before this runs. Only seven names
    /// are handled, and any other name leaves the display empty. ThrowingKnife maps to the Knife
    /// field.
    /// </summary>
    private void Start()
    {
        if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "GrenadeLauncher")
        {
            Instantiate(GrenadeLauncher, transform);
        }
        else if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "ThrowingKnife")
        {
            Instantiate(Knife, transform);
        }
        else if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "RPG")
        {
            Instantiate(RPG, transform);
        }
        else if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "Shotgun")
        {
            Instantiate(Shotgun, transform);
        }
        else if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "Tommygun")
        {
            Instantiate(Tommygun, transform);
        }
        else if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "GoldenRevolver")
        {
            Instantiate(GoldenRevolver, transform);
        }
        else if (PlayerStatsTutorial.instance.Weapon1.gameObject.name == "Winchester")
        {
            Instantiate(Winchester, transform);
        }
    }
}
