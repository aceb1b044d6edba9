using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// The arrays keep Inspector order, and the Alph lists are sorted copies of them.
/// </summary>
public class cardDatabase : MonoBehaviour
{
    //Ok so awake is called when a game object is first instantiated
    //by making this cardDatabase instance only instances of this will be this class
    //means other things can call on values from this (which is basically all cards to activate)
    public static cardDatabase instance;

    public GameObject[] weaponCards;
    public GameObject[] statCards;
    public GameObject[] summonCards;
    public GameObject[] bossRewardCards;
    public GameObject noCard;

    [HideInInspector]
    public List<GameObject> weaponCardsAlph = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> statCardsAlph = new List<GameObject>();
    [HideInInspector]
    public List<GameObject> summonCardsAlph = new List<GameObject>();

    void Awake() //Called before start
    {
        //make sure this is the only instance this class is used here?
        //so if instance of cardDatabase isn't null
        if (instance != null)
        {
            //and the instance is not this current game object
            if (instance != this)
            {
                //then destroy that instance
                Destroy(instance.gameObject);
                //and put this game object as the object instance
                instance = this;
            }
        }
        //else make it the instance
        else
        {
            instance = this;
        }

        //Alphabetical Order Generation
        weaponCardsAlph.AddRange(weaponCards);
        // Sorts by GameObject name with the default string comparer. The sort is stable, so equal
        // names keep array order and duplicates stay.
        weaponCardsAlph = weaponCardsAlph.OrderBy(weapon => weapon.name).ToList();
        statCardsAlph.AddRange(statCards);
        statCardsAlph = statCardsAlph.OrderBy(stat => stat.name).ToList();
        summonCardsAlph.AddRange(summonCards);
        summonCardsAlph = summonCardsAlph.OrderBy(summon => summon.name).ToList();

    }
}
