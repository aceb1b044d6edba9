/*
 * Points a player's gun at the mouse cursor or along the controller aim, and turns the character
 * to face that side. Start resolves the controller manager and finds either the normal or the
 * tutorial character component on the root. Update picks a branch by which component was found and
 * by controllerNumber. Every branch does the same steps: it works out the aim angle, chooses a
 * facing from the horizontal sign, sets the animator flag, turns the graphics only when the
 * character canMove, and rotates this transform.
 */
using UnityEngine;

public class GunRotation: MonoBehaviour
{
    public Transform barrelStart;
    public Transform player;
    public Animator m_Anim;
    /// <summary>
    /// Only the mouse branches update this, so in controller mode it keeps the last mouse value.
    /// </summary>
    [HideInInspector] public float leftOrRight;
    /// <summary>
    /// The aim angle in degrees, from -180 to 180, with 0 pointing right.
    /// </summary>
    [HideInInspector] public float rotZ;
    public Transform graphics;
    PlatformerCharacter2D plat2D;
    PlatformerCharacter2DTutorial plat2DTutorial;
    public bool tutorial;
    public float reverseMultiplier = 1; //use 2 if reversing to a right of screen gun not in line with mouse
    public ControllerManager controllerManager;

    void Start()
    {
        if (controllerManager == null)
        {
            // This fallback reads the manager from the normal character component on the root.
            controllerManager = transform.root.GetComponent<PlatformerCharacter2D>().controllerManager;
        }

        Transform root;
        root = transform.root;

        //grab what plat2d we're using
        if (!tutorial)
        {
            // If no matching component is found, both references stay null and Update does
            // nothing.
            if (root.GetComponent<PlatformerCharacter2D>() != null)
            {
                plat2D = root.GetComponent<PlatformerCharacter2D>();
            }
        }
        else
        {
            plat2DTutorial = root.GetComponent<PlatformerCharacter2DTutorial>();
        }
    }

    void Update()
    {
        if (plat2D != null)
        {
            if (controllerManager.controllerNumber == 0) //mouse/keyboard
            {
                //left or right
                leftOrRight = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - player.position.x;

                //get mouse angle and get degrees
                Vector2 direction = Camera.main.ScreenToWorldPoint(Input.mousePosition) - barrelStart.position;
                direction.Normalize();
                // For example, a cursor up and to the left of the barrel along (-1, 1) gives 135.
                rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                // A cursor exactly level with the player in x counts as facing right.
                if (leftOrRight >= 0)
                {
                    m_Anim.SetBool("mouseDirection", true);
                    // The body flips only when canMove is true; the gun still follows the aim
                    // while movement is locked.
                    if (plat2D.canMove == true)
                    {
                        graphics.rotation = Quaternion.Euler(0, 0, 0);
                    }

                    // The angle is divided by reverseMultiplier; 1 leaves it as it is, and 2 turns
                    // 60 into 30.
                    transform.rotation = Quaternion.Euler(0, 0, rotZ / reverseMultiplier);
                }

                if (leftOrRight < 0)
                {
                    m_Anim.SetBool("mouseDirection", false);
                    if (plat2D.canMove == true)
                    {
                        graphics.rotation = Quaternion.Euler(0, 180, 0);
                    }

                    // When facing left, the gun is turned 180 degrees about X, which reverses the
                    // sense of Z, so the angle is negated. For rotZ 150 this gives Euler(-180, 0,
                    // -150).
                    transform.rotation = Quaternion.Euler(-180, 0, -rotZ / reverseMultiplier);
                }
            }
            else //controller
            {
                //get controller aim angle and get degrees
                Vector2 direction = controllerManager.controllerAim;
                // Atan2 needs only the direction, so the stick vector is not normalized. A zero
                // vector gives 0 and counts as facing right.
                rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                if (direction.x >= 0)
                {
                    m_Anim.SetBool("mouseDirection", true);
                    if (plat2D.canMove == true)
                    {
                        graphics.rotation = Quaternion.Euler(0, 0, 0);
                    }

                    transform.rotation = Quaternion.Euler(0, 0, rotZ / reverseMultiplier);
                }

                if (direction.x < 0)
                {
                    m_Anim.SetBool("mouseDirection", false);
                    if (plat2D.canMove == true)
                    {
                        graphics.rotation = Quaternion.Euler(0, 180, 0);
                    }

                    transform.rotation = Quaternion.Euler(-180, 0, -rotZ / reverseMultiplier);
                }
            }
        }
        else if (tutorial && plat2DTutorial != null)
        {
            if (controllerManager.controllerNumber == 0)
            {
                //left or right
                leftOrRight = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - player.position.x;

                //get mouse angle and get degrees
                Vector2 direction = Camera.main.ScreenToWorldPoint(Input.mousePosition) - barrelStart.position;
                direction.Normalize();
                rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                if (leftOrRight >= 0)
                {
                    m_Anim.SetBool("mouseDirection", true);
                    if (plat2DTutorial.canMove == true)
                    {
                        graphics.rotation = Quaternion.Euler(0, 0, 0);
                    }

                    transform.rotation = Quaternion.Euler(0, 0, rotZ / reverseMultiplier);
                }

                if (leftOrRight < 0)
                {
                    m_Anim.SetBool("mouseDirection", false);
                    if (plat2DTutorial.canMove == true)
                    {
                        graphics.rotation = Quaternion.Euler(0, 180, 0);
                    }

                    transform.rotation = Quaternion.Euler(-180, 0, -rotZ / reverseMultiplier);
                }
            }
            else
            {
                //get controller aim angle and get degrees
                Vector2 direction = controllerManager.controllerAim;
                rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                if (direction.x >= 0)
                {
                    m_Anim.SetBool("mouseDirection", true);
                    if (plat2DTutorial.canMove == true)
                    {
                        graphics.rotation = Quaternion.Euler(0, 0, 0);
                    }

                    transform.rotation = Quaternion.Euler(0, 0, rotZ / reverseMultiplier);
                }

                if (direction.x < 0)
                {
                    m_Anim.SetBool("mouseDirection", false);
                    if (plat2DTutorial.canMove == true)
                    {
                        graphics.rotation = Quaternion.Euler(0, 180, 0);
                    }

                    transform.rotation = Quaternion.Euler(-180, 0, -rotZ / reverseMultiplier);
                }
            }
        }
    }
}
