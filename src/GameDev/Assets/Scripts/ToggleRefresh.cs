/*
 * Maps dropdown indices 0 to 6 to refresh rates 240, 165, 144, 90, 75, 60 and 30, stored under the
 * "refreshRate" PlayerPrefs key. On change, it asks InputManager to reapply the resolution.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleRefresh : MonoBehaviour
{
	public Dropdown dropDown;

    void Start()
    {
        // An unsaved value means 144, which is index 2. A stored rate outside the list leaves the
        // dropdown as it was.
        if (PlayerPrefs.GetInt("refreshRate", 144) == 240)
            dropDown.value = 0;
        else if (PlayerPrefs.GetInt("refreshRate", 144) == 165)
            dropDown.value = 1;
        else if (PlayerPrefs.GetInt("refreshRate", 144) == 144)
            dropDown.value = 2;
        else if (PlayerPrefs.GetInt("refreshRate", 144) == 90)
            dropDown.value = 3;
        else if (PlayerPrefs.GetInt("refreshRate", 144) == 75)
            dropDown.value = 4;
        else if (PlayerPrefs.GetInt("refreshRate", 144) == 60)
            dropDown.value = 5;
        else if (PlayerPrefs.GetInt("refreshRate", 144) == 30)
            dropDown.value = 6;
    }
    /// <summary>
    /// An index outside 0 to 6 saves nothing but still calls UpdateResolution.
    /// </summary>
    public void RefreshRateToggle()
    {

        if (dropDown.value == 0)
        {
            PlayerPrefs.SetInt("refreshRate", 240);
        }
        else if(dropDown.value == 1)
        {
            PlayerPrefs.SetInt("refreshRate", 165);
        }
       else if (dropDown.value == 2)
        {
            PlayerPrefs.SetInt("refreshRate", 144);
        }
        else if(dropDown.value == 3)
        {
            PlayerPrefs.SetInt("refreshRate", 90);
        }
       else if (dropDown.value == 4)
        {
            PlayerPrefs.SetInt("refreshRate", 75);
        }
       else if (dropDown.value == 5)
        {
            PlayerPrefs.SetInt("refreshRate", 60);
        }
        else if(dropDown.value == 6)
        {
            PlayerPrefs.SetInt("refreshRate", 30);
        }
        if (InputManager.instance != null)
            InputManager.instance.UpdateResolution();
        else
            Debug.LogError("inputmanager is missing");
    }

}
