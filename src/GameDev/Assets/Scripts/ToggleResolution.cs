/*
 * Stores the dropdown index itself under the "Resolution" PlayerPrefs key, default 1, and has
 * InputManager reapply the resolution after each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleResolution : MonoBehaviour
{
    public Dropdown dropDown;
    // Start is called before the first frame update
    void Start()
    {
        dropDown.value = PlayerPrefs.GetInt("Resolution", 1);
    }

    public void ResolutionToggle()
    {
        // Saves the raw index, so reordering the dropdown options changes what saved values mean.
        PlayerPrefs.SetInt("Resolution", dropDown.value);
        
        if (InputManager.instance != null)
            InputManager.instance.UpdateResolution();
        else
            Debug.LogError("inputmanager is missing");
    }
}
