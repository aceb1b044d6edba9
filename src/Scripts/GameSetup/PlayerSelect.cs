/*
 * Keeps one scene-wide instance that redraws a four-slot player selection screen, showing a
 * controller or keyboard icon for each connected controller and a press-button prompt for each
 * empty slot.
 */
using UnityEngine;

public class PlayerSelect : MonoBehaviour {

    public static PlayerSelect instance;

    private ControllerCreator controllerCreator;

    [SerializeField]
    private GameObject[] pressButton;
    [SerializeField]
    private GameObject[] controller;
    [SerializeField]
    private GameObject[] keyboards;

    void Awake ()
    {
        if (PlayerSelect.instance != null)
        {
            // A newer instance replaces the older one, whose GameObject is destroyed.
            if (PlayerSelect.instance != this)
            {
                Debug.LogError("PlayerSelect already in scene");
                Destroy (PlayerSelect.instance.gameObject);
                PlayerSelect.instance = this;
            }
        }
        else
        {
            PlayerSelect.instance = this;
        }
    }

    void Start ()
    {
        // UpdateScreen relies on this reference, so it must not run before Start.
        controllerCreator = ControllerCreator.instance;
    }

    public void UpdateScreen ()
    {
        // Everything is hidden first so icons left from an earlier call don't stay visible.
        foreach (GameObject i in pressButton)
        {
            i.SetActive (false);
        }
        foreach (GameObject i in controller)
        {
            i.SetActive (false);
        }
        foreach (GameObject i in keyboards)
        {
            i.SetActive (false);
        }

        for (int i = 0; i < controllerCreator.controllers.Count; i++)
        {
            // Slot i follows list index i: controllerNumber 0 shows a keyboard icon, any other
            // value a controller icon.
            if (controllerCreator.controllers[i].GetComponent<ControllerManager>().controllerNumber != 0)
            {
                controller[i].SetActive (true);
            }
            else
            {
                keyboards[i].SetActive (true);
            }
        }

        // With 2 controllers, slots 2 and 3 show press-button prompts, so pressButton needs four
        // entries.
        for (int i = controllerCreator.controllers.Count; i < 4; i++)
        {
            pressButton[i].SetActive (true);
        }
    }
}
