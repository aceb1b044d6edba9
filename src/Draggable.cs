using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [HideInInspector]
    public Transform parentToReturnTo = null; //Save first parent to return if card is not in deck
    [HideInInspector]
    public Transform placeholderParent = null; //Save last parent to return if card is in deck

    GameObject placeholder = null;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The blank placeholder keeps the card's space in the layout while the card floats, so the
        // neighbours don't close up.
        placeholder = new GameObject(); //Create New 'Placeholder' object that is blank
        placeholder.transform.SetParent(this.transform.parent); //Put that obkect at the parent object we started dragging in
        LayoutElement ableForDrag = placeholder.AddComponent<LayoutElement>();
        ableForDrag.preferredWidth = this.GetComponent<LayoutElement>().preferredWidth; //Make it the same size as the card
        ableForDrag.preferredHeight = this.GetComponent<LayoutElement>().preferredHeight;
        // With zero flex, the placeholder stays exactly the card's size.
        ableForDrag.flexibleWidth = 0;
        ableForDrag.flexibleHeight = 0;
        placeholder.transform.SetSiblingIndex(this.transform.GetSiblingIndex()); //Set the drop area
        parentToReturnTo = this.transform.parent; //Save original Parent
        placeholderParent = parentToReturnTo; 
        // Moving the card to the grandparent takes it out of the layout group, so the layout stops
        // positioning it during the drag.
        this.transform.SetParent(this.transform.parent.parent);
        // With raycasts off, drop zones under the pointer receive events instead of the dragged
        // card.
        GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
    public void OnDrag(PointerEventData eventData)
    {
        this.transform.position = eventData.position; //Drag card around with mouse
        if (placeholder.transform.parent != placeholderParent)
        {
            placeholder.transform.SetParent(placeholderParent);
        }
        int newSiblingIndex = placeholderParent.childCount;
        for (int i = 0; i < parentToReturnTo.childCount; i++) //Change location of drop pad when moving around
        {
            if (this.transform.position.x < placeholderParent.GetChild(i).position.x)
            {
                newSiblingIndex = i;
                // The placeholder is a child itself, so when it sits before the target, indices
                // after it drop by one. With the placeholder at 1 and the card left of child 4,
                // the index becomes 3.
                if (placeholder.transform.GetSiblingIndex() < newSiblingIndex)
                {
                    newSiblingIndex--;
                }
                break;
            }
        }
        placeholder.transform.SetSiblingIndex(newSiblingIndex);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        this.transform.SetParent(parentToReturnTo); //Place card where it was dropped in game area
        // The card takes the placeholder's index before the placeholder is destroyed.
        this.transform.SetSiblingIndex(placeholder.transform.GetSiblingIndex());
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        Destroy(placeholder); //Get rid of drop pad in collection
    }
}
