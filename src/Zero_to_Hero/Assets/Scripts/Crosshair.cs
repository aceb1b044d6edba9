/*
 * Shows and tints a crosshair only for the player this client has authority over. The color comes
 * from the root PlayerSetup's playerNumber; any number outside 0 to 3 hides it.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer crossHair;

    [SerializeField]
    private Color player2Color, player3Color, player4Color;

    // Start is called before the first frame update
    void Start()
    {
        // Crosshairs on players this client does not own are turned off and skip the rest.
        if (!transform.root.GetComponent<PlayerSetup>().hasAuthority)
        {
            gameObject.SetActive(false);
            return;
        }

            // Numbers 1 to 3 map to player2Color to player4Color, and 0 keeps the sprite's own
            // color.
            if (transform.root.GetComponent<PlayerSetup>().playerNumber == 1)
        {
            crossHair.enabled = true;
            GetComponent<SpriteRenderer>().color = player2Color;
        }
        else if (transform.root.GetComponent<PlayerSetup>().playerNumber == 2)
        {
            crossHair.enabled = true;
            GetComponent<SpriteRenderer>().color = player3Color;
        }
        else if (transform.root.GetComponent<PlayerSetup>().playerNumber == 3)
        {
            crossHair.enabled = true;
            GetComponent<SpriteRenderer>().color = player4Color;
        }
        else if (transform.root.GetComponent<PlayerSetup>().playerNumber == 0)
        {
            crossHair.enabled = true;
        }
        else
            gameObject.SetActive(false);

        // This runs after the color choice, so a keyboard player (controllerNumber 0) loses the
        // crosshair even when it was enabled above.
        if(transform.root.GetComponent<PlatformerCharacter2D>().controllerManager.controllerNumber == 0)
        {
            gameObject.SetActive(false);
        }
    }


}
