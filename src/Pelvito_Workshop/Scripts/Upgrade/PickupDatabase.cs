/*
 * Keeps one scene-wide instance holding three lists of pickup cards, and removes a card by its
 * BuffPickups cardName.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickupDatabase : MonoBehaviour
{
	public static PickupDatabase instance;
	public List<GameObject> WeaponDatabase;
	public List<GameObject> StatDatabase;
	public List<GameObject> WeaponUpgradeDatabase;
    
    void Awake()
    {
    	// The first Awake claims instance; a later one only logs an error and leaves instance
    	// pointing at the first.
    	if (instance == null)
    	{
    		instance = this;
    		return;
    	}
    	if (instance != this)
    	{
    		Debug.LogError("Instance already in scene");
    	}
    }

    public void DeletePickup(string cardName) // deletes weapon from list when it's lost 
    {
        // Lists are searched in order: weapon, then stat, then weapon upgrade. Only the first
        // match is removed, and returning right after Remove stops the foreach before it moves on
        // over the changed list. If nothing matches, all lists stay unchanged.
        foreach (GameObject card in WeaponDatabase)
        {
            if (card.GetComponent<BuffPickups>().cardName == cardName)
            {
                WeaponDatabase.Remove(card);
                return;
            }
        }

        foreach (GameObject card in StatDatabase)
        {
            if (card.GetComponent<BuffPickups>().cardName == cardName)
            {
                StatDatabase.Remove(card);
                return;
            }
        }

        foreach (GameObject card in WeaponUpgradeDatabase)
        {
            if (card.GetComponent<BuffPickups>().cardName == cardName)
            {
                WeaponUpgradeDatabase.Remove(card);
                return;
            }
        }
    }

}
