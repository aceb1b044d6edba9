using UnityEngine;
using UnityEngine.EventSystems;

//this script is attached to the dropzone which are game objects that hold instantated cards.
//OnDrop is called when a card is dropped onto the dropzone for the user
//the dropped card is added to the deck unless it comes from the deck itself
public class DropZone : MonoBehaviour, IDropHandler
{
    private Deck deck;

    // Start is called before the first frame update
    void Start()
    {
        deck = Deck.instance;
    }

    //called when card is dropped onto the dropzone.
    //adds the card to the deck as long as the card comes from a confirmation card, not the deck
    public void OnDrop(PointerEventData eventData)
    {
        // Cards dragged from the deck view (deckDisplay) are ignored. Other cards are passed on
        // with the current child count as their position.
        CardBoost temp = eventData.pointerDrag.GetComponent<CardBoost>();

        if(!temp.deckDisplay)
            deck.AddCardToDeck(temp.cardName, transform.childCount, eventData.pointerDrag);

    }

}
