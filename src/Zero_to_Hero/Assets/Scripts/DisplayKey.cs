using UnityEngine;

/*
 * This script changes the text of a card to the unique keys 
 * the player has selected.
 */
public class DisplayKey : MonoBehaviour
{
    //Reference to text
    [SerializeField]
    UnityEngine.UI.Text text;

    //Text to show before the key
    [SerializeField]
    private string messageBeforeKey;

    //Bools used to show which key needs to be used
    public bool interact;
    public bool jump;

    /// <summary>
    /// PlayerPrefs is reread every physics step, so remapped keys show without a reload. If both
    /// flags are set, interact wins; "E" and "Space" are shown when no key has been saved.
    /// </summary>
    void FixedUpdate()
    {
        //Interact Display text
        if(interact)
        {
            text.text = messageBeforeKey + PlayerPrefs.GetString("interactKey", "E");
                
        }

        //Jump Display text
        else if(jump)
        {
            text.text = messageBeforeKey + PlayerPrefs.GetString("jumpKey", "Space");

        }
        
    }
}
