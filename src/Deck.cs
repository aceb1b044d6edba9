using UnityEngine;
using System;

public class Deck : MonoBehaviour
{
    public static Deck instance;

    public GameObject[] deck; //Array of the games cards

    public int deckSize = 10; //Size of the deck

    cardDatabase cardDat; //The Database to pull card information from

    [HideInInspector]
    public GameObject cardBeingReplaced;
    [HideInInspector]
    public int spotOfReplacedCard;
    [HideInInspector]
    public CollectionManager collectionManager;
    private void Awake()
    {
        // The newest Deck wins: an older instance's whole GameObject is destroyed and replaced.
        if (instance != null)
        {
            if (instance != this)
            {
                Destroy(instance.gameObject);
                instance = this;
            }
        } else
        {
            instance = this;
        }
        // The array is sized once here, and every loop runs to deckSize, so deckSize must not
        // change afterwards.
        deck = new GameObject[deckSize]; //Set up the deck array
    }
    // Start is called before the first frame update
    void Start()
    {
        cardDat = cardDatabase.instance; //The Database is an instance so it will not be destroyed
        FillDeck(); //Fill Deck with saved cards
    }
    /// <summary>
    /// Pulls all card names from the saved deck and assigns the matching card object to the correct spot in the deck
    /// </summary>
    private void FillDeck()
    {
        for (int i = 0; i < deckSize; i++) //Empty Deck
        {
            deck[i] = null;
        }
        // j only advances on a match, so saved names with no card are skipped. Later cards shift
        // down, and empty slots end up at the end. Saved cards in slots 0, 2 and 5 fill deck[0] to
        // deck[2].
        int j = 0; //Saved value Checker
        for (int i = 0; i < deckSize; i++)
        {
            foreach (GameObject c in cardDat.weaponCards) //Run through weapons in card database checking for the current saved card
            {
                if (c.name == PlayerPrefs.GetString("cardInDeck" + i))
                {
                    deck[j] = c; //If in deck add the card object to the next slot in the playable deck
                    j++;
                    break;
                }
            }
            foreach (GameObject s in cardDat.statCards) //Run through stats in card database checking for the current saved card
            {
                if (s.name == PlayerPrefs.GetString("cardInDeck" + i))
                {
                    deck[j] = s; //If in deck add the card object to the next slot in the playable deck
                    j++;
                    break;
                }
            }
            foreach (GameObject q in cardDat.summonCards) //Run through sumons in card database checking for the current saved card
            {
                if (q.name == PlayerPrefs.GetString("cardInDeck" + i))
                {
                    deck[j] = q; //If in deck add the card object to the next slot in the playable deck
                    j++;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// childCount is the target slot. The card goes in only if no deck card has the same cardName;
    /// otherwise MainMenuUI, when present, gets the CardInDeck trigger.
    /// </summary>
    public void AddCardToDeck(string name, int childCount, GameObject go)
    {
        bool checkForCard = false;
        foreach (GameObject c in deck)
        {
            if (c != null)
            {
                if (c.GetComponent<CardBoost>().cardName == name)
                {
                    checkForCard = true;
                    break;
                }
            }
        }
        if (checkForCard == false)
        {
            deck[childCount] = go;
        } else if(GameObject.Find("MainMenuUI") != null)
        {
            GameObject.Find("MainMenuUI").GetComponent<Animator>().SetTrigger("CardInDeck");
        }
        collectionManager.InstantiateDeck();
        // Saving, reloading and saving again closes gaps left in the array before the UI is
        // rebuilt.
        UpdateDeck();
        FillDeck();
        UpdateDeck();
        collectionManager.InstantiateDeck();
    }
    public void RemoveCardFromDeck(GameObject go)
    {
        int spotInDeck = 0;
        Transform parent = go.transform.parent;
        // The slot is the card's sibling index under its parent, so the UI child order must match
        // the deck order.
        for (int i = 0; i < deckSize; i++)
        {
            if (parent.GetChild(i).gameObject == go)
            {
                break;
            }
            spotInDeck ++;
        }
        deck[spotInDeck] = null;
        collectionManager.InstantiateDeck();
        UpdateDeck();
        FillDeck();
        UpdateDeck();
    }
    public void UpdateDeck()
    {
        // Every slot is written, so a slot emptied here replaces the name saved there before.
        for (int i = 0; i < deckSize; i++)
        {
            if (deck[i] != null)
            {
                PlayerPrefs.SetString("cardInDeck" + i, deck[i].GetComponent<CardBoost>().cardName);
            }
            else if (deck[i] == null)
            {
                PlayerPrefs.SetString("cardInDeck" + i, null);
            }
        }
    }
}
