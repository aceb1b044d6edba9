/*
 * Copies the shared deck list into a local list at start and spawns a copy of each card prefab
 * under the hand transform, scaled to 0.8; SkipCard hides the card-gain and boss-reward panels of
 * the overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Class that displays the deck around screen

public class DeckDrawer : MonoBehaviour
{
    [HideInInspector] public List<GameObject> inGameDeck1 = new List<GameObject>();
    public Transform hand;
    [HideInInspector] public GameObject uiOverlay1;
    void Start()
    {
        uiOverlay1 = GameObject.Find("UIOverlay");
        inGameDeck1.AddRange(Deck.instance.deck);

        for (int i = 0; i < inGameDeck1.Count; i++)
        {
            Debug.Log(inGameDeck1[i]);
            // Stops at the first null entry, so any cards after a gap are never shown.
            if (inGameDeck1[i] == null)
            {
                break;
            }
            var card = Instantiate(inGameDeck1[i], hand);
            card.transform.localScale = new Vector2(0.8f, 0.8f);
        }
    }

    public void SkipCard()
    {
        uiOverlay1.transform.Find("CardGain").gameObject.SetActive(false);
        uiOverlay1.transform.Find("BossReward").gameObject.SetActive(false);
    }
}
