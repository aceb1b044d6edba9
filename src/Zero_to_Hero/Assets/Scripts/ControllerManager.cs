/*
 * Turns one device's input into public fields (movement, aim, jump, shoot, interact, start) that
 * other scripts read, refreshed every Update according to controllerNumber. Number 0 reads
 * InputManager keys and mouse buttons. Numbers 1 to 4 and -411 read a gamepad through
 * ControllerInput, where the jump, shoot and interact buttons come from PlayerPrefs. UpdateJump
 * turns the held jump state into a flag that is set for one call only, and callers run it. The
 * object destroys itself in the MainMenu scene.
 */
using UnityEngine;

public class ControllerManager : MonoBehaviour
{
    /// <summary>
    /// Records that the current hold of jump has already produced a jumpJustPressed, so each press
    /// fires once.
    /// </summary>
    private bool attemptedJump;

    [HideInInspector]
    public Vector2 controllerMove;
    [HideInInspector]
    public Vector2 controllerAim;
    [HideInInspector]
    public bool jumpPressed;
    [HideInInspector]
    public bool jumpJustPressed;
    [HideInInspector]
    public bool shoot1Pressed = false; //differnt names for shoot so they dont interfer
    [HideInInspector]
    public bool shoot2Pressed = false;
    [HideInInspector]
    public bool interactPressed;
    [HideInInspector]
    public bool startPressed;

    /// <summary>
    /// 0 is keyboard and mouse, and 1 to 4 and -411 select a gamepad; any other value leaves every
    /// field unchanged.
    /// </summary>
    public int controllerNumber;

    // Start is called before the first frame update
    void Start()
    {
        // Aim starts pointing right; gamepad reads overwrite it every frame, and the keyboard
        // branch never writes it.
        controllerAim = new Vector2(1, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (controllerNumber == 0)  // keyboard and mouse
        {

            if (InputManager.instance == null)
            {
                Debug.LogError("Input Manager is missing");
                return;
            }


            //Left and right movements
            if (Input.GetKey(InputManager.instance.right))    //moving Right
            {
                // Right is tested before left, so holding both gives x = 1; up likewise wins over
                // down.
                controllerMove = new Vector2(1, controllerMove.y);
            }

            else if (Input.GetKey(InputManager.instance.left))    //moving left
            {
                controllerMove = new Vector2(-1, controllerMove.y);
            }

            else
            {
                controllerMove = new Vector2(0, controllerMove.y);    //not moving

            }

            //up and down movements
            if (Input.GetKey(InputManager.instance.up))    //moving up
            {
                controllerMove = new Vector2(controllerMove.x, 1);
            }

            else if (Input.GetKey(InputManager.instance.down))    //moving down
            {
                controllerMove = new Vector2(controllerMove.x, -1);
            }

            else
            {
                controllerMove = new Vector2(controllerMove.x, 0);   //not moving

            }


            jumpPressed = Input.GetKey(InputManager.instance.jump);

            // Both shoot flags come from mouse buttons here; shoot2Pressed is written only in this
            // keyboard branch.
            shoot1Pressed = Input.GetMouseButton(0);
            shoot2Pressed = Input.GetMouseButton(1);

            interactPressed = Input.GetKey(InputManager.instance.interact);
            // GetKeyDown makes startPressed true only on the frame Escape goes down, unlike the
            // held checks above.
            startPressed = Input.GetKeyDown(KeyCode.Escape);
            

        }


        //gamepads
        if (controllerNumber == 1)
        {
            ControllerInput(PlayerIndex.One);

        }

        else if (controllerNumber == 2)
        {
            ControllerInput(PlayerIndex.Two);

        }

        else if (controllerNumber == 3)
        {
            ControllerInput(PlayerIndex.Three);

        }

        else if (controllerNumber == 4)
        {
            ControllerInput(PlayerIndex.Four);

        }

        else if (controllerNumber == -411)
        {
            ControllerInput(PlayerIndex.Any);
        }

    }

    void FixedUpdate()
    {
        // Same scene check as ControllerCreator, so every manager is removed on return to the
        // menu.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu")
        {
            Destroy(this.gameObject);
        }
    }

    private void ControllerInput(PlayerIndex playerNum)
    {
        // The stick takes priority over the D-pad whenever it reads anything other than exactly
        // zero.
        if (GamePad.GetLeftStick(playerNum) != new Vector2(0, 0))
        {
            // The thresholds are uneven: up needs y above 0.2 but down needs y below -0.6, so a
            // stick at (0.1, -0.5) gives controllerMove (0, 0).
            if (GamePad.GetLeftStick(playerNum).y > 0.2f)
            {
                controllerMove.y = 1;
            }
            else if (GamePad.GetLeftStick(playerNum).y < -0.6f)
            {
                controllerMove.y = -1;
            }
            else
                controllerMove.y = 0;

            if (GamePad.GetLeftStick(playerNum).x > 0.2f)
            {
                controllerMove.x = 1;
            }
            else if (GamePad.GetLeftStick(playerNum).x < -0.2f)
            {
                controllerMove.x = -1;
            }
            else
                controllerMove.x = 0;

        }
        else if (GamePad.GetDPad(playerNum) != new Vector2(0, 0))
        {

            // D-pad values are used as they are returned, without the thresholds.
            controllerMove = GamePad.GetDPad(playerNum);

        }


        else if (GamePad.GetLeftStick(playerNum) == new Vector2(0, 0) && GamePad.GetDPad(playerNum) == new Vector2(0, 0))
        {
            // Both inputs are zero in this branch, so this sets controllerMove to (0, 0).
            controllerMove = GamePad.GetLeftStick(playerNum);
        }


        //Aiming
        controllerAim = GamePad.GetRightStick(playerNum);

        //Jumping
        if (CheckButton(PlayerPrefs.GetInt("controllerJump", 1), playerNum) || GamePad.GetAxis(CAxis.LT, playerNum) > 0)
        {
            // The default jump binding is 1 (LB), and the left trigger also counts once its axis
            // is above zero.
            jumpPressed = true;

        }
        else
        {
            jumpPressed = false;
        }

        //Shooting
        if (CheckButton(PlayerPrefs.GetInt("controllerShoot", 0), playerNum) || GamePad.GetAxis(CAxis.RT, playerNum) > 0)
        {
            // The default shoot binding is 0 (RB), and the right trigger also counts.
            shoot1Pressed = true;

        }
        else
        {
            shoot1Pressed = false;
        }

        //Interacting
        if (CheckButton(PlayerPrefs.GetInt("controllerInteract", 2), playerNum))
        {
            // The default interact binding is 2 (A); no trigger applies here.
            interactPressed = true;

        }
        else
        {
            interactPressed = false;
        }

        // Unlike Escape on the keyboard, this stays true for every frame Start is held.
        startPressed = GamePad.GetButton(CButton.Start, playerNum);

    }

    private bool CheckButton(int i, PlayerIndex playerNum)
    {
        bool value = false;
        // Maps a stored binding number from 0 to 7 to a button; any other number matches no case
        // and returns false.
        switch (i)
        {
            case 0:
                value = GamePad.GetButton(CButton.RB, playerNum);
                break;
            case 1:
                value = GamePad.GetButton(CButton.LB, playerNum);
                break;
            case 2:
                value = GamePad.GetButton(CButton.A, playerNum);
                break;
            case 3:
                value = GamePad.GetButton(CButton.B, playerNum);
                break;
            case 4:
                value = GamePad.GetButton(CButton.X, playerNum);
                break;
            case 5:
                value = GamePad.GetButton(CButton.Y, playerNum);
                break;
            case 6:
                value = GamePad.GetButton(CButton.LS, playerNum);
                break;
            case 7:
                value = GamePad.GetButton(CButton.RS, playerNum);
                break;
        }

        return value;
    }

    /// <summary>
    /// Traced over calls where jumpPressed is false, true, true, false, true, jumpJustPressed
    /// becomes false, true, false, false, true.
    /// </summary>
    public void UpdateJump()
    {
        // Clearing first keeps jumpJustPressed true for one call only.
        if (jumpJustPressed)
        {
            jumpJustPressed = false;
        }

        if (jumpPressed && !attemptedJump)
        {
            jumpJustPressed = true;
            attemptedJump = true;
        }

        // Letting go of jump rearms the check for the next press.
        if(!jumpPressed)
         {
            attemptedJump = false;
        }

    }
}
