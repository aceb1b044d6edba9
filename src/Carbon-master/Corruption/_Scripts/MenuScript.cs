using UnityEngine;

// The controls menu: a binding's button makes it wait for a new key or pad button, and what is pressed next
// is saved in the PlayerPrefs entry that InputManager (keys) or ControllerManager (pad buttons) reads
public class MenuScript : MonoBehaviour
{
  public bool waitingForKey;
  public bool waitingForButton;

  // Pad buttons in the numbering ControllerManager reads its bindings with
  private static readonly CButton[] padButtons = { CButton.RB, CButton.LB, CButton.A, CButton.B, CButton.X, CButton.Y, CButton.LS, CButton.RS };

  private string bindingToSet;
  private bool buttonsReleased;

  // Key buttons pass their entry: "rightKey", "leftKey", "upKey", "downKey", "jumpKey" or "interactKey"
  public void StartKeyAssignment(string prefsKey)
  {
    bindingToSet = prefsKey;
    waitingForKey = true;
  }

  // Pad buttons pass their entry: "controllerJump", "controllerShoot" or "controllerInteract"
  public void StartButtonAssignment(string prefsKey)
  {
    bindingToSet = prefsKey;
    buttonsReleased = false;
    waitingForButton = true;
  }

  void Update()
  {
    if (waitingForKey)
    {
      foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
      {
        if (Input.GetKeyDown(key))
        {
          PlayerPrefs.SetString(bindingToSet, key.ToString());
          waitingForKey = false;
          if (InputManager.instance != null)
          {
            InputManager.instance.LoadKeys();
          }
          else
          {
            Debug.LogError("inputmanager is missing");
          }
          break;
        }
      }
    }
    else if (waitingForButton)
    {
      int button = PressedButton();
      // the button that pressed the menu's button has to be let go first
      if (button == -1)
      {
        buttonsReleased = true;
      }
      else if (buttonsReleased)
      {
        PlayerPrefs.SetInt(bindingToSet, button);
        waitingForButton = false;
      }
    }
  }

  private int PressedButton()
  {
    for (int i = 0; i < padButtons.Length; i++)
    {
      if (GamePad.GetButton(padButtons[i]))
      {
        return i;
      }
    }
    return -1;
  }
}
