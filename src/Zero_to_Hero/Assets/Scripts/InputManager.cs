using System;
using UnityEngine;

/*
 * Holds the keyboard bindings (saved in PlayerPrefs by the controls menu)
 * and applies the display settings chosen in the settings menu.
 */
public class InputManager : MonoBehaviour
{
    public static InputManager instance;

    //Keyboard bindings
    [HideInInspector]
    public KeyCode right, left, up, down, jump, interact;

    //Resolutions in the order the resolution dropdown lists them
    private static readonly Vector2Int[] resolutions =
    {
        new Vector2Int(2560, 1440),
        new Vector2Int(1920, 1080),
        new Vector2Int(1600, 900),
        new Vector2Int(1280, 720)
    };

    void Awake()
    {
        instance = this;
        LoadKeys();
    }

    //Reads the bindings from PlayerPrefs, with the default keys for those never set
    public void LoadKeys()
    {
        right = SavedKey("rightKey", "D");
        left = SavedKey("leftKey", "A");
        up = SavedKey("upKey", "W");
        down = SavedKey("downKey", "S");
        jump = SavedKey("jumpKey", "Space");
        interact = SavedKey("interactKey", "E");
    }

    private KeyCode SavedKey(string prefsKey, string defaultKey)
    {
        return (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString(prefsKey, defaultKey));
    }

    public void CursorOn()
    {
        Cursor.visible = true;
    }

    //windowSetting 0 is full screen, 1 is windowed
    public void UpdateScreenMode()
    {
        Screen.fullScreen = PlayerPrefs.GetInt("windowSetting", 0) == 0;
    }

    public void UpdateResolution()
    {
        Vector2Int resolution = resolutions[PlayerPrefs.GetInt("Resolution", 1)];
        Screen.SetResolution(resolution.x, resolution.y, Screen.fullScreen, PlayerPrefs.GetInt("refreshRate", 144));
    }
}
