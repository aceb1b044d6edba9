using System.Collections.Generic;
using UnityEngine;

public class ShopZone : MonoBehaviour
{
    [HideInInspector]
    public bool used;

    // Set by the level makers that build a level without camera spots: the shop then stocks itself
    public bool weapons;
    public bool upgrades;

    public PickupDatabase pickupDatabase;

    // Where the card pickups are put
    public Transform[] pickupSpots;

    void Start()
    {
        if (pickupDatabase == null)
        {
            pickupDatabase = PickupDatabase.instance;
        }

        if (weapons)
        {
            SpawnWeapons();
            used = true;
        }
        else if (upgrades)
        {
            SpawnUpgrades();
            used = true;
        }
    }

    public void SpawnWeapons()
    {
        SpawnCards(pickupDatabase.WeaponDatabase);
    }

    public void SpawnUpgrades()
    {
        List<GameObject> cards = new List<GameObject>(pickupDatabase.StatDatabase);
        cards.AddRange(pickupDatabase.WeaponUpgradeDatabase);
        SpawnCards(cards);
    }

    // A different card on each spot, for as long as there are cards
    void SpawnCards(List<GameObject> cards)
    {
        List<GameObject> choices = new List<GameObject>(cards);
        foreach (Transform spot in pickupSpots)
        {
            if (choices.Count == 0)
            {
                return;
            }
            int choice = Random.Range(0, choices.Count);
            Instantiate(choices[choice], spot.position, Quaternion.identity);
            choices.RemoveAt(choice);
        }
    }
}
