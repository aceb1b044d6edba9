/*
 * Side-scrolling camera that follows the rightmost player on x and plays timed screen shakes.
 * Update finds the player with the largest x in GameMaster's player list and copies that player's
 * lastLandPosition into a synced field. While any player is alive and hijackCamera is false, it
 * eases toward that player's x with SmoothDamp and leaves y and z alone. The shake methods only
 * push end times forward, and FixedUpdate switches three Animator bools by comparing those times
 * with Time.time. Start must find GameMaster.gm, because Update does nothing without it.
 */
using Mirror;
using UnityEngine;

public class AccordionCamera : NetworkBehaviour
{
    #region camera_singleton
    /// <summary>
    /// Set by the first instance to wake; later instances only log an error and leave it unchanged.
    /// </summary>
    public static AccordionCamera instance;
    #endregion

    [SerializeField]
    Animator camAnim;
    public int shopCount = 1; //0unassigned 1 equip		2 upgrades

    public float dampingX = 1f;
    private float smallShakeEnd; //when the next screenshake will end
    private float medShakeEnd;
    private float largeShakeEnd;
    [HideInInspector]
    public int xEdge = 64; //default 64

    GameMaster gm;

    /// <summary>
    /// While true, Update stops following players, and the level maker pans the camera itself until
    /// it clears this.
    /// </summary>
    public bool hijackCamera;

    private Vector3 m_CurrentVelocityX;
    
    /// <summary>
    /// Kept between frames and replaced only by a player further right, so it ends up as the player
    /// with the highest x.
    /// </summary>
    public Transform playerMostInFront;

    [SyncVar]
    public Vector2 lastLandPosition;

    void Update()
    {
        if (gm == null)
        {
            return;
        }

        if (gm.allPlayerStats.Count <= 0) { return; }

        foreach (PlayerStats ps in gm.allPlayerStats)
        {
            if (playerMostInFront == null)
            {
                playerMostInFront = ps.transform;
            }
            else if (ps.transform.position.x > playerMostInFront.position.x)
            {
                playerMostInFront = ps.transform;
            }
        }
        // Requires a PlatformerCharacter2D on the front player's object.
        lastLandPosition = playerMostInFront.GetComponent<PlatformerCharacter2D>().lastLandPosition;

        if (CheckForLivingPlayer() == true)
        {
            if (hijackCamera == false)
            {
                // dampingX is SmoothDamp's approximate time, in seconds, to reach the target x.
                transform.position = Vector3.SmoothDamp
                (transform.position, new Vector3(playerMostInFront.position.x, transform.position.y, transform.position.z),
                ref m_CurrentVelocityX, dampingX);
            }
        }
    }

    bool CheckForLivingPlayer()
    {
        bool livingPlayerFound = false;

        foreach (PlayerStats ps in gm.allPlayerStats)
        {
            if (ps.alive == true)
            {
                livingPlayerFound = true;
                return livingPlayerFound;
            }
        }
        return livingPlayerFound;
    }

    private void FixedUpdate()
    {
        // Each bool is set only when it changes, so the Animator is not written every step.
        if (smallShakeEnd > Time.time)
        {
            if (camAnim.GetBool("SmallScreenShaking") == false)
            {
                camAnim.SetBool("SmallScreenShaking", true);
            }
        }
        else if (camAnim.GetBool("SmallScreenShaking") == true) //keep this last!
        {
            camAnim.SetBool("SmallScreenShaking", false);
        }

        if (medShakeEnd > Time.time)
        {
            if (camAnim.GetBool("MedScreenShaking") == false)
            {
                camAnim.SetBool("MedScreenShaking", true);
            }
        }
        else if (camAnim.GetBool("MedScreenShaking") == true) //keep this last!
        {
            camAnim.SetBool("MedScreenShaking", false);
        }

        if (largeShakeEnd > Time.time)
        {
            if (camAnim.GetBool("LargeScreenShaking") == false)
            {
                camAnim.SetBool("LargeScreenShaking", true);
            }
        }
        else if (camAnim.GetBool("LargeScreenShaking") == true) //keep this last!
        {
            camAnim.SetBool("LargeScreenShaking", false);
        }
    }
    #region camera_singleton
    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("public camera already found");
        }
    }
    #endregion
    private void Start()
    {
        if (GameMaster.gm != null)
        {
            gm = GameMaster.gm;
        }
        else
        {
            Debug.LogError("gm detection error");
        }
    }

    /// <summary>
    /// Begin screen shake
    /// </summary>
    /// <param name="x">how long to shake</param>
    public void ScreenShakeSmall(float x)
    {
        // Only lengthens a shake: at time 10 a 2-second call ends at 12, and a 0.5-second call at
        // time 11 leaves the end at 12.
        if (Time.time + x > smallShakeEnd)
        {
            smallShakeEnd = Time.time + x;
        }
    }

    public void ScreenShakeMed(float x)
    {
        if (Time.time + x > medShakeEnd)
        {
            medShakeEnd = Time.time + x;
        }
    }
    public void ScreenShakeLarge(float x)
    {
        if (Time.time + x > largeShakeEnd)
        {
            largeShakeEnd = Time.time + x;
        }
    }
    void MakeShop(ShopZone shopScript)
    {

        if (shopScript.pickupDatabase == null)
        {
            shopScript.pickupDatabase = PickupDatabase.instance;
        }
        // Any value other than 1, including 0, spawns upgrades.
        if (shopCount == 1)
        {
            shopScript.SpawnWeapons();
        }
        else //2
        {
            shopScript.SpawnUpgrades();
        }
    }
}
