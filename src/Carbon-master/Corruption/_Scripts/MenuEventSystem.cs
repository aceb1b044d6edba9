/*
 * Adds gamepad navigation to a Unity UI menu. Whenever the EventSystem has nothing selected,
 * Update selects the first button or slider. It then polls the gamepad, with each action gated by
 * a short cooldown: A clicks the selected button, B or X goes back, up and down move the selection
 * with wrap-around, and left and right nudge a slider. While the attached MenuScript is waiting
 * for a rebinding input, moving is blocked. Going back is blocked only while it waits for a
 * button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuEventSystem : MonoBehaviour
{
  [SerializeField] private Button[] buttons;
  [SerializeField] private Slider[] sliders;
  /// <summary>
  /// BackUp deactivates these and reactivates menuToRevert, which is how this menu returns to its
  /// parent.
  /// </summary>
  [SerializeField] private GameObject[] menusToOff;
  [SerializeField] private GameObject menuToRevert;
  [SerializeField] private MenuScript menuScript;

  /// <summary>
  /// These indices are this script's own counters, set only by its own moves, not read back from
  /// the EventSystem's current selection.
  /// </summary>
  private int selectedButton;
  private int selectedSlider;

  /// <summary>
  /// Time before which gamepad input is ignored. Every handled action pushes it pressDelay (0.25 s)
  /// ahead, so holding a direction steps about four times per second.
  /// </summary>
  private float nextPress;

  private float pressDelay = 0.25f;
  public bool buttonMenu = true;
  public bool sliderMenu = false;

  /// <summary>
  /// Step per left or right press on the slider's value, which is clamped to 0..1 whatever the
  /// slider's own range is.
  /// </summary>
  private float sliderSensitivity = 0.05f;

  private void OnEnable()
  {
    // Clearing the selection on enable makes the next Update select the first item again.
    EventSystem.current.SetSelectedGameObject(null);
  }

  void Update()
  {
    if (buttons.Length != 0 || sliders.Length != 0)
    {
      if (EventSystem.current.currentSelectedGameObject == null)
      {
        // The cooldown restarts on auto-selection, so a press still held from opening the menu is
        // not taken as input right away.
        nextPress = Time.time + pressDelay;
        if (buttonMenu)
        {
          selectedButton = 0;
          if (buttons.Length != 0)
          {
            EventSystem.current.SetSelectedGameObject(buttons[selectedButton].gameObject);
          }
        }
        // If both menu flags are set, this runs second, so the first slider ends up selected
        // instead of the first button.
        if (sliderMenu)
        {
          selectedSlider = 0;
          if (sliders.Length != 0)
          {
            EventSystem.current.SetSelectedGameObject(sliders[selectedSlider].gameObject);
          }
        }
      }
    }
    if (Time.time >= nextPress)
    {
      if (GamePad.GetButton(CButton.A))
      {
        UseButton();
      }
      else if (GamePad.GetButton(CButton.B) || GamePad.GetButton(CButton.X))
      {
        nextPress = Time.time + pressDelay;
        if (menuScript == null)
        {
          BackUp();
        }
        else if (!menuScript.waitingForButton)
        {
          BackUp();
        }
      }
      else if (GamePad.GetLeftStick().y > 0.5f)
      {
        if (menuScript == null)
        {
          MoveUp();
        }
        else if (!menuScript.waitingForButton && !menuScript.waitingForKey)
        {
          MoveUp();
        }
      }
      else if (GamePad.GetDPad().y > 0.5f)
      {
        if (menuScript == null)
        {
          MoveUp();
        }
        else if (!menuScript.waitingForButton && !menuScript.waitingForKey)
        {
          MoveUp();
        }
      }

      else if (GamePad.GetLeftStick().y < -0.5f)
      {
        if (menuScript == null)
        {
          MoveDown();
        }
        else if (!menuScript.waitingForButton && !menuScript.waitingForKey)
        {
          MoveDown();
        }
      }
      else if (GamePad.GetDPad().y < -0.5f)
      {
        if (menuScript == null)
        {
          MoveDown();
        }
        else if (!menuScript.waitingForButton && !menuScript.waitingForKey)
        {
          MoveDown();
        }
      }
      else if (sliderMenu && (GamePad.GetLeftStick().x > 0.5f || GamePad.GetDPad().x > 0.5f))
      {
        SliderRight();
      }
      else if (sliderMenu && (GamePad.GetLeftStick().x < -0.5f || GamePad.GetDPad().x < -0.5f))
      {
        SliderLeft();
      }
    }
    return;
  }

  void UseButton()
  {
    // If the selected object has no Button, nothing is invoked, but the cooldown still restarts.
    if (EventSystem.current.currentSelectedGameObject.GetComponent<Button>() != null)
    {
      EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
    }
    nextPress = Time.time + pressDelay;
  }

  void SliderRight()
  {
    // Clamps at the top. For example, 0.97 + 0.05 = 1.02 ≥ 1, so the value becomes exactly 1
    // instead of going past it.
    if (EventSystem.current.currentSelectedGameObject.GetComponent<Slider>().value + sliderSensitivity >= 1)
    {
      EventSystem.current.currentSelectedGameObject.GetComponent<Slider>().value = 1;
    }
    else
    {
      EventSystem.current.currentSelectedGameObject.GetComponent<Slider>().value += sliderSensitivity;
    }
    nextPress = Time.time + pressDelay;
  }

  void SliderLeft()
  {
    // Mirrors SliderRight: 0.03 − 0.05 ≤ 0, so the value becomes 0.
    if (EventSystem.current.currentSelectedGameObject.GetComponent<Slider>().value - sliderSensitivity <= 0)
    {
      EventSystem.current.currentSelectedGameObject.GetComponent<Slider>().value = 0;
    }
    else
    {
      EventSystem.current.currentSelectedGameObject.GetComponent<Slider>().value -= sliderSensitivity;
    }
    nextPress = Time.time + pressDelay;
  }

  void BackUp()
  {
    if (menuToRevert != null)
    {
      menuToRevert.SetActive(true);
    }
    foreach (GameObject menu in menusToOff)
    {
      menu.SetActive(false);
    }
  }

  void MoveUp()
  {
    // Button navigation takes precedence: sliders move only when buttonMenu is false.
    if (buttonMenu)
    {
      if (buttons.Length != 0)
      {
        if (EventSystem.current.currentSelectedGameObject == null)
        {
          selectedButton = 0;
          EventSystem.current.SetSelectedGameObject(buttons[selectedButton].gameObject);
          nextPress = Time.time + pressDelay;
        }
        else if (selectedButton == 0)
        {
          // Moving up from the first item wraps to the last one.
          selectedButton = buttons.Length - 1;
          EventSystem.current.SetSelectedGameObject(buttons[selectedButton].gameObject);
          nextPress = Time.time + pressDelay;
        }
        else
        {
          selectedButton--;
          EventSystem.current.SetSelectedGameObject(buttons[selectedButton].gameObject);
          nextPress = Time.time + pressDelay;
        }
      }
    }
    else if (sliderMenu)
    {
      if (sliders.Length != 0)
      {
        if (EventSystem.current.currentSelectedGameObject == null)
        {
          selectedSlider = 0;
          EventSystem.current.SetSelectedGameObject(sliders[selectedSlider].gameObject);
          nextPress = Time.time + pressDelay;
        }
        else if (selectedSlider == 0)
        {
          selectedSlider = sliders.Length - 1;
          EventSystem.current.SetSelectedGameObject(sliders[selectedSlider].gameObject);
          nextPress = Time.time + pressDelay;
        }
        else
        {
          selectedSlider--;
          EventSystem.current.SetSelectedGameObject(sliders[selectedSlider].gameObject);
          nextPress = Time.time + pressDelay;
        }
      }
    }
  }

  void MoveDown()
  {
    if (buttonMenu)
    {
      if (buttons.Length != 0)
      {
        if (EventSystem.current.currentSelectedGameObject == null)
        {
          selectedButton = 0;
          EventSystem.current.SetSelectedGameObject(buttons[selectedButton].gameObject);
          nextPress = Time.time + pressDelay;
        }
        else if (selectedButton == buttons.Length - 1)
        {
          selectedButton = 0;
          EventSystem.current.SetSelectedGameObject(buttons[selectedButton].gameObject);
          nextPress = Time.time + pressDelay;
        }
        else
        {
          selectedButton++;
          EventSystem.current.SetSelectedGameObject(buttons[selectedButton].gameObject);
          nextPress = Time.time + pressDelay;
        }
      }
    }
    else if (sliderMenu)
    {
      if (sliders.Length != 0)
      {
        if (EventSystem.current.currentSelectedGameObject == null)
        {
          selectedSlider = 0;
          EventSystem.current.SetSelectedGameObject(sliders[selectedSlider].gameObject);
          nextPress = Time.time + pressDelay;
        }
        else if (selectedSlider == sliders.Length - 1)
        {
          selectedSlider = 0;
          EventSystem.current.SetSelectedGameObject(sliders[selectedSlider].gameObject);
          nextPress = Time.time + pressDelay;
        }
        else
        {
          selectedSlider++;
          EventSystem.current.SetSelectedGameObject(sliders[selectedSlider].gameObject);
          nextPress = Time.time + pressDelay;
        }
      }
    }
  }
}
