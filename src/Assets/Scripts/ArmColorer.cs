/*
 * Gives a player's arm the sprite for that player's number, read from PlayerSetup on the root
 * object: 1, 2 and 3 map to the first three array entries, and any other number leaves the sprite
 * as it was.
 */
using UnityEngine;

public class ArmColorer : MonoBehaviour
{
    [SerializeField]
    private Sprite[] armSprites = new Sprite[3];

    private void Start() 
    {
        if(transform.root.GetComponent<PlayerSetup>().playerNumber == 1) GetComponent<SpriteRenderer>().sprite = armSprites[0];
        else if(transform.root.GetComponent<PlayerSetup>().playerNumber == 2) GetComponent<SpriteRenderer>().sprite = armSprites[1];
        else if(transform.root.GetComponent<PlayerSetup>().playerNumber == 3) GetComponent<SpriteRenderer>().sprite = armSprites[2];
    }
}
