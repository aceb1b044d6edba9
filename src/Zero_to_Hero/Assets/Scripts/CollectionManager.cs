using UnityEngine;


//this script is for the collection page instantiating cards and making sure deck cards can't be dragged
public class CollectionManager : MonoBehaviour
{
    /// <summary>
    /// Three page roots; only one is active at a time, chosen by WeaponOn, StatOn or SummonOn.
    /// </summary>
    public GameObject weaponParent;             //holds weapon card gameobjects
    public GameObject statParent;               //holds stat card gameobjects
    public GameObject summonParent;             //hold summon card gameobjects
    private cardDatabase cardDat;               //the card database which has three lists for the above three decks
    public Transform deck;                      //a reference to the gameobject that holds the player's deck

    private Transform weaponCollection;
    private Transform statCollection;
    private Transform summonCollection;
    private Deck deckScript;
    // Start is called before the first frame update
    void Start()
    {
        cardDat = cardDatabase.instance;

        deckScript = Deck.instance;
        // Gives the Deck singleton a reference to this manager; Deck.instance must already be set
        // when Start runs, or this throws.
        deckScript.collectionManager = this.gameObject.GetComponent<CollectionManager>();

        // Each page needs a child named exactly "CollectionContents"; if it is missing, Find
        // returns null and the page methods throw when they iterate it.
        weaponCollection = weaponParent.transform.Find("CollectionContents");
        statCollection = statParent.transform.Find("CollectionContents");
        summonCollection = summonParent.transform.Find("CollectionContents");

        WeaponOn(); //turns on the weapon page to display player's weapon cards
        InstantiateDeck(); //intantiates the player's deck
    }
    

    //instantiates players deck
    public void InstantiateDeck()
    { 

        //destroys previous round of cards instantiated
        foreach (Transform child in deck)
        {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // them is fine, and the old cards still exist while the new ones are made.
            Destroy(child.gameObject);
        }
        //instantiates cards into the player's deck
        //makes sure that these cards cannot be dragged with deckDisplay
        for(int i = 0; i < deckScript.deck.Length; i++)
        {
            // Empty deck slots are null and skipped, so only filled slots are shown, in array
            // order.
            if(deckScript.deck[i] != null)
            {
                CardBoost temp = Instantiate(deckScript.deck[i], deck).GetComponent<CardBoost>();
                temp.deckDisplay = true; //cards cannot be highlighted or dragged
                // Deck cards are drawn at 80% of the prefab size in x and y.
                temp.transform.localScale = new Vector2(0.8f, 0.8f);
            }            
        }
    }




    //a bunch of code to turn on and off appropriate gameobjects 
    //also instantiates confirmation cards using the appropriate list in cardDatabase
    public void WeaponOn()
    {

        foreach (Transform child in weaponCollection)
        {
            Destroy(child.gameObject);
        }

        // The page is rebuilt from the alphabetical list each time it is opened, so it always
        // matches the current database contents.
        for (int i = 0; i < cardDat.weaponCardsAlph.Count; i++)
        {
            CardBoost temp = Instantiate(cardDat.weaponCardsAlph[i], weaponCollection).GetComponent<CardBoost>();
            temp.collectionDisplay = true;
        }

        weaponParent.SetActive(true);
        statParent.SetActive(false);
        summonParent.SetActive(false);
    }

    public void StatOn()
    {
        foreach (Transform child in statCollection)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < cardDat.statCardsAlph.Count; i++)
        {
            CardBoost temp = Instantiate(cardDat.statCardsAlph[i], statCollection).GetComponent<CardBoost>();
            temp.collectionDisplay = true;
        }

        statParent.SetActive(true);
        weaponParent.SetActive(false);
        summonParent.SetActive(false);
    }

    public void SummonOn()
    {
        foreach (Transform child in summonCollection)
        {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < cardDat.summonCardsAlph.Count; i++)
        {
            CardBoost temp = Instantiate(cardDat.summonCardsAlph[i], summonCollection).GetComponent<CardBoost>();
            temp.collectionDisplay = true;
        }

        summonParent.SetActive(true);
        weaponParent.SetActive(false);
        statParent.SetActive(false);
    }
}
