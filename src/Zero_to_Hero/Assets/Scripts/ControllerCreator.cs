/*
 * Tracks which input devices have joined, creating a ControllerManager object for each and keeping
 * them in the controllers list in join order. Each Update, after a short lockout, it looks for a
 * button on gamepads one to five in that order and then for any keyboard key, and handles only the
 * first device it finds. A device not yet in the list is added, up to four in all, and the player
 * select screen is refreshed. A press from the device at index 0 calls the main menu's HostLobby
 * instead. This object and the managers it creates both destroy themselves once the MainMenu scene
 * is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllerCreator : MonoBehaviour
{
    /// <summary>
    /// Order matters: index 0 is the first device that joined, and only its presses reach
    /// HostLobby.
    /// </summary>
    public List<GameObject> controllers = new List<GameObject>(); //list that holds all controller gameobject instances
    public GameObject playerEnter;
    /// <summary>
    /// The newest copy wins: an existing instance is destroyed and replaced, with an error logged,
    /// rather than the new one removing itself.
    /// </summary>
    public static ControllerCreator instance;       //this script is a singleton

    public GameObject controllerManagerPrefab;

    /// <summary>
    /// Seconds of lockout after a join or host action; with a press handled at 3.0 seconds, the
    /// next one is accepted only after 3.25.
    /// </summary>
    private float gapClick = 0.25f;   //amount of time you need to wait after entering a controller

    /// <summary>
    /// Starts at 0, so the first press after load is accepted at once.
    /// </summary>
    private float timeToReclick;

    public MainMenu mainMenuScript;

    private void Awake()
    {
        if(instance != null)
        {
            if (instance != this)
            {
                Debug.LogError("ControllerCreator already in scene");
                Destroy(instance.gameObject);
                instance = this;
            }

        }
        else
        {
            instance = this;
        }

        // Runs on every Awake, so any objects already in the list, such as ones assigned in the
        // Inspector, are destroyed and the list starts empty.
        DestroyAllControllers();
    }


    // Start is called before the first frame update
    void Start()
    {
        // Logs each joystick name Unity reports; nothing else uses them.
        foreach (var device in Input.GetJoystickNames())
        {
            Debug.Log(device.ToString());
        }
    }

    void FixedUpdate()
    {
        // Checked every fixed step, so returning to the MainMenu scene removes this object.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu")
        {
            Destroy(this.gameObject);
        }
    }

    void NewClickTime()
    {
        // Moves the next accepted press gapClick seconds into the future.
        timeToReclick = Time.time + gapClick;
    }

    void Update()
    {
        if (Time.time > timeToReclick)
        {
            // Because of the else-if chain, only one device is handled per frame; while pad one
            // holds a button, pads two to five and the keyboard are not examined.
            if (GamePad.GetButton(CButton.A, PlayerIndex.One) || GamePad.GetButton(CButton.B, PlayerIndex.One)
                   || GamePad.GetButton(CButton.X, PlayerIndex.One) || GamePad.GetButton(CButton.Y, PlayerIndex.One)
                   || GamePad.GetButton(CButton.Back, PlayerIndex.One) || GamePad.GetButton(CButton.Start, PlayerIndex.One)
                   || GamePad.GetButton(CButton.LB, PlayerIndex.One) || GamePad.GetButton(CButton.RB, PlayerIndex.One)
                   || GamePad.GetButton(CButton.LS, PlayerIndex.One) || GamePad.GetButton(CButton.RS, PlayerIndex.One))
            {

                // Looks for an existing manager for pad one; controllerNumber identifies the
                // device each manager reads.
                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i].GetComponent<ControllerManager>().controllerNumber == 1)
                    {
                        // Only the first device to join can start hosting; if the keyboard joined
                        // first and pad one second, pad one's presses do nothing here.
                        if (i == 0)
                        {
                            mainMenuScript.HostLobby();
                            NewClickTime();
                        }
                        // An already-joined device returns here, and the timer is renewed only
                        // when it hosted, so holding its button just repeats this check every
                        // frame.
                        return;
                    }
                }
                // Resetting the timer stops a join press that is still held from being read as a
                // HostLobby press on later frames if this pad became index 0.
                NewClickTime();
                CreateController(1);
                // The screen is refreshed even when CreateController turned away a fifth device.
                PlayerSelect.instance.UpdateScreen();
            }

            else if (GamePad.GetButton(CButton.A, PlayerIndex.Two) || GamePad.GetButton(CButton.B, PlayerIndex.Two)
                || GamePad.GetButton(CButton.X, PlayerIndex.Two) || GamePad.GetButton(CButton.Y, PlayerIndex.Two)
                || GamePad.GetButton(CButton.Back, PlayerIndex.Two) || GamePad.GetButton(CButton.Start, PlayerIndex.Two)
                || GamePad.GetButton(CButton.LB, PlayerIndex.Two) || GamePad.GetButton(CButton.RB, PlayerIndex.Two)
                || GamePad.GetButton(CButton.LS, PlayerIndex.Two) || GamePad.GetButton(CButton.RS, PlayerIndex.Two))
            {

                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i].GetComponent<ControllerManager>().controllerNumber == 2)
                    {
                        if (i == 0)
                        {
                            mainMenuScript.HostLobby();
                            NewClickTime();
                        }
                        return;
                    }
                }
                NewClickTime();
                CreateController(2);
                PlayerSelect.instance.UpdateScreen();
            }

            else if (GamePad.GetButton(CButton.A, PlayerIndex.Three) || GamePad.GetButton(CButton.B, PlayerIndex.Three)
                || GamePad.GetButton(CButton.X, PlayerIndex.Three) || GamePad.GetButton(CButton.Y, PlayerIndex.Three)
                || GamePad.GetButton(CButton.Back, PlayerIndex.Three) || GamePad.GetButton(CButton.Start, PlayerIndex.Three)
                || GamePad.GetButton(CButton.LB, PlayerIndex.Three) || GamePad.GetButton(CButton.RB, PlayerIndex.Three)
                || GamePad.GetButton(CButton.LS, PlayerIndex.Three) || GamePad.GetButton(CButton.RS, PlayerIndex.Three))
            {

                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i].GetComponent<ControllerManager>().controllerNumber == 3)
                    {
                        if (i == 0)
                        {
                            mainMenuScript.HostLobby();
                            NewClickTime();
                        }
                        return;
                    }
                }
                NewClickTime();
                CreateController(3);
                PlayerSelect.instance.UpdateScreen();
            }

            else if (GamePad.GetButton(CButton.A, PlayerIndex.Four) || GamePad.GetButton(CButton.B, PlayerIndex.Four)
                || GamePad.GetButton(CButton.X, PlayerIndex.Four) || GamePad.GetButton(CButton.Y, PlayerIndex.Four)
                || GamePad.GetButton(CButton.Back, PlayerIndex.Four) || GamePad.GetButton(CButton.Start, PlayerIndex.Four)
                || GamePad.GetButton(CButton.LB, PlayerIndex.Four) || GamePad.GetButton(CButton.RB, PlayerIndex.Four)
                || GamePad.GetButton(CButton.LS, PlayerIndex.Four) || GamePad.GetButton(CButton.RS, PlayerIndex.Four))
            {

                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i].GetComponent<ControllerManager>().controllerNumber == 4)
                    {
                        if (i == 0)
                        {
                            mainMenuScript.HostLobby();
                            NewClickTime();
                        }
                        return;
                    }
                }
                NewClickTime();
                CreateController(4);
                PlayerSelect.instance.UpdateScreen();
            }

            else if (GamePad.GetButton(CButton.A, PlayerIndex.Five) || GamePad.GetButton(CButton.B, PlayerIndex.Five)
                || GamePad.GetButton(CButton.X, PlayerIndex.Five) || GamePad.GetButton(CButton.Y, PlayerIndex.Five)
                || GamePad.GetButton(CButton.Back, PlayerIndex.Five) || GamePad.GetButton(CButton.Start, PlayerIndex.Five)
                || GamePad.GetButton(CButton.LB, PlayerIndex.Five) || GamePad.GetButton(CButton.RB, PlayerIndex.Five)
                || GamePad.GetButton(CButton.LS, PlayerIndex.Five) || GamePad.GetButton(CButton.RS, PlayerIndex.Five))
            {

                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i].GetComponent<ControllerManager>().controllerNumber == 5)
                    {
                        if (i == 0)
                        {
                            mainMenuScript.HostLobby();
                            NewClickTime();
                        }
                        return;
                    }
                }
                NewClickTime();
                CreateController(5);
                PlayerSelect.instance.UpdateScreen();
            }

                else if (Input.anyKeyDown)
            {

                // Keyboard and mouse share controllerNumber 0; Input.anyKeyDown is true only on
                // the frame a key or mouse button goes down, unlike the held-button checks used
                // for the pads.
                for (int i = 0; i < controllers.Count; i++)
                {
                    if (controllers[i].GetComponent<ControllerManager>().controllerNumber == 0)
                    {
                        if (i == 0)
                        {
                            mainMenuScript.HostLobby();
                            NewClickTime();
                        }
                        return;
                    }
                }
                NewClickTime();
                CreateKeyboard();
                PlayerSelect.instance.UpdateScreen();
            }
        }
    }
    



    //All the finctions below handle if a unique controller has entered start and properly set up their controller account
    public void DestroyAllControllers()
    {
        // Destroys every managed object and then empties the list, so no destroyed references stay
        // in it.
        foreach (GameObject destroyer in controllers)
        {
            Destroy(destroyer);
        }

        controllers.Clear();
    }
    
    
    
    public void CreateKeyboard()
    {
        // At most four managers exist; a fifth device's press is ignored here, but Update still
        // resets the timer for it.
        if (controllers.Count < 4)
        {
            GameObject controllerInstance = Instantiate(controllerManagerPrefab);
            controllerInstance.name = "ControllerManagerKeyboard";
            // 0 is the keyboard-and-mouse number, which ControllerManager reads through
            // InputManager keys.
            controllerInstance.GetComponent<ControllerManager>().controllerNumber = 0;
            controllers.Add(controllerInstance);
        }
    }

    public void CreateController(int i)
    {
        if (controllers.Count < 4)
        {
            GameObject controllerInstance = Instantiate(controllerManagerPrefab);
            controllerInstance.name = "ControllerManager" + i.ToString();
            // The pad number 1 to 5 becomes both the manager's controllerNumber and part of its
            // object name, such as "ControllerManager3".
            controllerInstance.GetComponent<ControllerManager>().controllerNumber = i;
            controllers.Add(controllerInstance);
        }
    }
}
