/*
 * Offers three distinct random weapon cards by instantiating them under the CardGainHand child at
 * Start, drawing from cardDatabase.instance.weaponCards without replacement.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponDrawer : MonoBehaviour
{
    public static WeaponDrawer instance;
    private cardDatabase cardDat;
    private Transform cardGainHand;
    private List<GameObject> weaponCards = new List<GameObject>();

    private void Awake()
    {
        // A newer drawer replaces the registered one, and Destroy(instance) removes only the old
        // component, not its GameObject.
        if (instance != null)
        {
            Debug.LogError("weapon drawer already in scene");
            Destroy(instance);
            instance = this;
        }
        else
        {
            instance = this;
        }
    }

    private void Start()
    {
        cardGainHand = transform.Find("CardGainHand");
        cardDat = cardDatabase.instance;
        if (cardDatabase.instance == null)
        {
            Debug.LogError("card database not found");
        }
        // The cards are copied into a local list, so removing drawn cards leaves the database list
        // intact. The list needs at least three entries.
        weaponCards.AddRange(cardDat.weaponCards);

        for (int i = 0; i < 3; i++)
        {
            int r = Random.Range(0, weaponCards.Count);
            Instantiate(weaponCards[r], cardGainHand);
            weaponCards.RemoveAt(r);
        }
    }

}
