/*
 * Keeps a UI toggle and the "showFPS" PlayerPrefs key in step. Start shows the saved value, off by
 * default, and FPSToggle saves 1 or 0 from the toggle passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleFPS : MonoBehaviour
{
    public Toggle toggler;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("showFPS", 0) == 1)
        {
            toggler.isOn = true;
        }
        else
            toggler.isOn = false;
    }
    /// <summary>
    /// Reads the toggle given as an argument, not the toggler field.
    /// </summary>
    public void FPSToggle(Toggle onOff)

    {
        if (onOff.isOn)
        {
            PlayerPrefs.SetInt("showFPS", 1);
        }
        else
            PlayerPrefs.SetInt("showFPS", 0);

    }
}
