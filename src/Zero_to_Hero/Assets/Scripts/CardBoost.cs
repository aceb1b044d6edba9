using UnityEngine;

//this script is on each card prefab: the card's name and where the card is being shown
public class CardBoost : MonoBehaviour
{
    public string cardName;

    [HideInInspector]
    public bool deckDisplay;            //shown in the player's deck: cannot be dragged
    [HideInInspector]
    public bool collectionDisplay;      //shown in the collection: can be dragged into the deck

    void Start()
    {
        if (deckDisplay)
        {
            GetComponent<Draggable>().enabled = false;
        }
    }
}
