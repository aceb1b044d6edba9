/*
 * Binds a toggle to the "windowSetting" PlayerPrefs key with inverted values: 0, the default,
 * shows the toggle on, and 1 shows it off. WindowToggle saves the choice and asks InputManager to
 * apply the screen mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleFullScreen : MonoBehaviour
{
   public Toggle toggler;
   
   // Start is called before the first frame update
   void Start()
   {
        if (PlayerPrefs.GetInt("windowSetting", 0) == 0)
        {
            toggler.isOn = true;
        }
        else
            toggler.isOn = false;       
   }
    /// <summary>
    /// The two branches differ only in the stored value, and the preference is saved even when
    /// InputManager is missing.
    /// </summary>
    public void WindowToggle(Toggle onOff)
    {
        
        if(onOff.isOn)
        {
            PlayerPrefs.SetInt("windowSetting", 0);
            if (InputManager.instance != null)
                InputManager.instance.UpdateScreenMode();
            else
                Debug.LogError("inputmanager is missing");
        }
        else
        {
            PlayerPrefs.SetInt("windowSetting", 1);
            if (InputManager.instance != null)
                InputManager.instance.UpdateScreenMode();
            else
                Debug.LogError("inputmanager is missing");
        }

    }
	
}
