/*
 * Runs a 2D platformer player through its Rigidbody2D. Each physics step, FixedUpdate probes
 * overlap circles around the body to rebuild ground, edge, wall, ceiling and rope contact flags,
 * then shapes gravity, sets horizontal velocity from input plus a decaying external push, and
 * feeds the Animator. Each frame, Update reads the ControllerManager to set the move direction,
 * switch layers for dropping through, start air dashes and perform ground, extra, late and wall
 * jumps. The two loops share m_Grounded, canClimbL/R, the lastChance timestamps, dashAvailable and
 * canJump, so Update's jump choices use the contact flags from the latest FixedUpdate. Rope, dash
 * and water states zero gravityScale and lock input, and RopeReleased, DashEnd and
 * FloatInWater(false) restore ogGravity, which Start captures.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformerCharacter2D : MonoBehaviour
{
    [SerializeField] private LayerMask m_WhatIsGround;                          // A mask determining what is ground to the character
    /// <summary>
    /// Layers probed by the four edge circles; all four must hit while grounded before
    /// lastLandPosition is updated.
    /// </summary>
    [SerializeField] private LayerMask m_WhatIsQuickSaveGround;
    /// <summary>
    /// Layers that count as a wall for the four side circles and the ceiling circle.
    /// </summary>
    [SerializeField] private LayerMask m_WhatCanClimb;
    /// <summary>
    /// Layer of rope colliders found by the grab circle; the collider hit must carry a SlidingRope
    /// component.
    /// </summary>
    [SerializeField] private LayerMask m_WhatIsRope;
    /// <summary>
    /// Also used for the four edge circles and the ceiling circle.
    /// </summary>
    public float k_GroundedRadius = .35f;                                               // Radius of the overlap circle to determine if grounded
    public float k_SideRadius = 0.5f;                                           // Radius of the overlap circle to determine if grounded to a wall
    /// <summary>
    /// Radius of the rope probe circle at grabCheck.
    /// </summary>
    public float k_GrabRadius = 0.5f;

    /// <summary>
    /// Multiplies the kept vertical velocity whenever FixedUpdate rewrites horizontal velocity; at
    /// 1 the y component passes through unchanged.
    /// </summary>
    int rigidB0 = 1;
    /// <summary>
    /// While falling with no wall contact, each step adds
    /// gravityScale*(fallMultiplier-1)*fixedDeltaTime downward; with gravityScale 3 and 2.5 that is
    /// 4.5 units/s per second on top of normal gravity.
    /// </summary>
    public float fallMultiplier = 2.5f;
    /// <summary>
    /// Extra downward pull used while rising with jump released, which shortens taps into low hops.
    /// </summary>
    public float lowJumpMultiplier = 2f;
    /// <summary>
    /// Cap on downward speed, applied after every other velocity change in FixedUpdate.
    /// </summary>
    public float maxFallSpeed = 70f;
    /// <summary>
    /// Replaces fallMultiplier while falling with a wall contact.
    /// </summary>
    public float climbFallMultiplier = 5f;
    /// <summary>
    /// Seconds the player stays on the drop-through layer after down is pressed.
    /// </summary>
    public float downFallTime = 0.5f;
    /// <summary>
    /// Each grounded step with jump not held pushes lastChanceJump this far ahead, so a press
    /// shortly after leaving the ground still jumps.
    /// </summary>
    public float jumpHandicap = 0.1f;                            //Gives a little nudge so that the player can jump after slightly missing the platform.
    /// <summary>
    /// Same window for wall jumps, refreshed by each side-circle hit.
    /// </summary>
    public float wallJumpHandicap = 0.1f;
    /// <summary>
    /// Stays true until the first step with wall contact; on that step a falling player's vertical
    /// speed is divided by 10 once, so a slide starts slowly.
    /// </summary>
    bool notTouchingWall = true;
    bool dashAvailable = true;
    /// <summary>
    /// Time at which a dash ends even if jump is still held.
    /// </summary>
    float dashingTimeEnd;
    /// <summary>
    /// Earliest time at which releasing jump can end a dash.
    /// </summary>
    float dashingTimeEndMin;
    public float dashingTimeMin = 0.2f;
    /// <summary>
    /// Set false by DashKick and by FloatInWater; while false, Update skips all jumping and a
    /// side-wall hit calls DashEnd.
    /// </summary>
    bool canJump = true;
    public float dashingSpeed = 30f;                            //Speed in which to dash.

    public float canGrabGap = 1f;
    /// <summary>
    /// Set to now plus canGrabGap on every RopeReleased; a rope cannot be grabbed again before this
    /// time.
    /// </summary>
    float canGrabTime;

    Transform graphics;
    bool dashing;
    bool onMovingPlat;
    /// <summary>
    /// Input-driven horizontal speed, move times half of stats.movementSpeed.
    /// </summary>
    float attemptedVelocity;
    /// <summary>
    /// Horizontal push added to input speed; FixedUpdate moves it 0.25 toward zero each step and
    /// clamps it to ±exteriorVelocityLimit. Rope contact sets it to the limit, so 20 takes 80 steps
    /// to decay.
    /// </summary>
    [HideInInspector]public float exteriorVelocity;
    public float exteriorVelocityLimit = 20f;

    public ControllerManager controllerManager;
    ParticleController particleController;

    public PlayerStats stats;
    public Player player;
    public Transform m_GroundCheck;
    [HideInInspector] public bool m_Grounded;                                          // Whether or not the player is grounded.
    /// <summary>
    /// Set when either circle on that side hits a climbable collider this step.
    /// </summary>
    bool canClimbL;
    bool canClimbR;

    public Transform m_CeilingCheck;
    public Transform m_GroundR;
    public Transform m_GroundL;
    public Transform m_GroundRM;
    public Transform m_GroundLM;
    public Transform wallCheckL;
    public Transform wallCheckR;

    public Transform wallCheckL2;
    public Transform wallCheckR2;
    public Transform grabCheck;

    /// <summary>
    /// -1, 0 or 1 from the sign of the stick's x, set in Update.
    /// </summary>
    public int move;
    public int cameraNumber;
    public GunRotation gunRotation;
    public SpriteRenderer lArmSprite;


    private Animator m_Anim;                                                    // Reference to the player's animator component.
    [HideInInspector] public Rigidbody2D m_Rigidbody2D;
    [HideInInspector] public bool canMove;

    /// <summary>
    /// Set on any step without ground and cleared on landing; landing effects fire only on that
    /// transition.
    /// </summary>
    bool inAir;
    bool ropeGrabbed;

    /// <summary>
    /// Extra jumps left; refilled to stats.extraJumps on every grounded step and on a rope grab.
    /// </summary>
    int secretJumps;

    AudioManager audioManager;
    bool gRightCheck;
    bool gRightMidCheck;
    bool gLeftCheck;
    bool gLeftMidCheck;

    int playerNumber;

    [HideInInspector]
    public Vector2 lastLandPosition;
    public bool drowning;

    float oldPositionX;
    /// <summary>
    /// Local x distance moved since the previous step; drives the Speed animator value and the dust
    /// threshold.
    /// </summary>
    float movingSpeedX;

    float downFallTimeEnd;

    /// <summary>
    /// Seconds input stays locked after a wall jump, so FixedUpdate does not overwrite the push
    /// away from the wall.
    /// </summary>
    public float wallJumpDelay;
    /// <summary>
    /// Gravity scale at Start; every state that zeros gravity restores this value.
    /// </summary>
    float ogGravity;
    /// <summary>
    /// Copied into the body's velocity each step while ropeGrabbed; this class never writes it.
    /// </summary>
    [HideInInspector] public Vector2 lastRopeVelocity;

    CheckMenus checkMenu;

    private void Start()
    {
        // Caches components and scene objects; the scene must contain UIOverlay with CheckMenus
        // and SpawnPoints/SpawnPoint_0, or the chained member access on a null Find result throws.
        m_Anim = GetComponent<Animator>();
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        canMove = true;

        GameObject uIOverlay = GameObject.Find("UIOverlay");
        checkMenu = uIOverlay.GetComponent<CheckMenus>();
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audiomanager found");
        }
        playerNumber = GetComponent<Player>().playerNumber;

        // Must be read before any dash, rope or water state changes gravityScale, since they all
        // restore from it.
        ogGravity = m_Rigidbody2D.gravityScale;

        particleController = GetComponent<ParticleController>();

        graphics = transform.Find("Graphics");
        if (graphics == null)
        {
            Debug.LogError("Graphics transform not found");
        }

        lastLandPosition = GameObject.Find("SpawnPoints").transform.Find ("SpawnPoint_0").position;
    }

    /// <summary>
    /// True for a single frame per press: the toggle in Update sets it false on the next frame even
    /// if jumpJustPressed stays true.
    /// </summary>
    bool jump;
    /// <summary>
    /// Latches a down press so the layer switch fires once per press; cleared when the stick comes
    /// back up.
    /// </summary>
    bool downJustPressed;
    /// <summary>
    /// Time until which a grounded jump is allowed; also blocks the air dash while it is open.
    /// </summary>
    float lastChanceJump;
    float lastChanceWallJumpL;
    float lastChanceWallJumpR;


    /// <summary>
    /// Physics step: reads contacts first, then applies gravity shaping, movement, animation and
    /// effects, and lets a held rope override velocity at the end.
    /// </summary>
    private void FixedUpdate()
    {
        // While the camera pans, a dash is ended every step and nothing else runs, so the contact
        // flags keep their previous values.
        if (PublicCamera.instance != null && PublicCamera.instance.panning)
        {
            DashEnd();
        }
        else
        {

            if (AccordionCamera.instance != null)
            {
                AccordionCamera accordionCamera = AccordionCamera.instance;

                // Falling more than xEdge behind the accordion camera starts drowning, unless the
                // Player is already drowning, with the respawn point taken from the camera.
                if (transform.position.x < accordionCamera.transform.position.x - accordionCamera.GetComponent<AccordionCamera>().xEdge)
                {
                    if (!player.drowning)
                    {
                        lastLandPosition = accordionCamera.GetComponent<AccordionCamera>().lastLandPosition;
                        GetComponent<Player>().Drowning(1, 0.5f);
                    }
                }
            }

            // Decays the external push by 0.25 per step toward zero.
            if (exteriorVelocity > 0)
            {
                exteriorVelocity -= 0.25f;
            }else if (exteriorVelocity < 0)
            {
                exteriorVelocity += 0.25f;
            }

            movingSpeedX = Mathf.Abs(transform.localPosition.x - oldPositionX);
            m_Anim.SetFloat("Speed", movingSpeedX);
            m_Anim.SetFloat("airDirection", m_Rigidbody2D.velocity.y);

            // Every contact flag is cleared here and rebuilt from the overlap circles below, so
            // each one reflects only this step.
            m_Grounded = false;

            gRightCheck = false;
            gRightMidCheck = false;
            gLeftCheck = false;
            gLeftMidCheck = false;

            canClimbL = false;
            canClimbR = false;

            onMovingPlat = false;

            // The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
            // This can be done using layers instead but Sample Assets will not overwrite your project settings.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
            // Any overlapping collider other than the player's own counts as ground.
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject != gameObject)
                {
                    m_Grounded = true;

                    secretJumps = stats.extraJumps;

                    // Not refreshed while jump is held, so the ground still overlapping just after
                    // a jump does not reopen the late-jump window.
                    if (!controllerManager.jumpPressed)
                    {
                        lastChanceJump = Time.time + jumpHandicap;
                    }

                    // A dash that is not rising ends on touching ground; an upward dash keeps
                    // going.
                    if (dashing && m_Rigidbody2D.velocity.y < 0.01f)
                    {
                        DashEnd();
                    }

                    dashAvailable = true;

                    // Parenting to the platform carries the player along; the next block unparents
                    // whenever no platform was found this step.
                    if (colliders[i].CompareTag("MovingPlatform") && !drowning)
                    {
                        onMovingPlat = true;
                        transform.SetParent(colliders[i].gameObject.transform);
                    }
                }
            }
            if (!onMovingPlat)
            {
                transform.parent = null;
            }


            // Landing means ground found after being in the air while not rising faster than 0.1.
            if (m_Grounded && inAir && m_Rigidbody2D.velocity.y < 0.1f)
            {
                if (!drowning)
                {
                    particleController.PlaySound(2);
                    LandingDust();
                }
                m_Anim.SetBool("Ground", true);
                inAir = false;
            }

            if (!m_Grounded)
            {
                inAir = true;
                m_Anim.SetBool("Ground", false);
            }


            // The four edge probes feed only the safe-landing check near the end of this method.
            Collider2D[] collidersQuickRight = Physics2D.OverlapCircleAll(m_GroundR.position, k_GroundedRadius, m_WhatIsQuickSaveGround);
            for (int i = 0; i < collidersQuickRight.Length; i++)
            {
                if (collidersQuickRight[i].gameObject != gameObject)
                {
                    gRightCheck = true;
                }
            }

            Collider2D[] collidersQuickRightMid = Physics2D.OverlapCircleAll(m_GroundRM.position, k_GroundedRadius, m_WhatIsQuickSaveGround);
            for (int i = 0; i < collidersQuickRightMid.Length; i++)
            {
                if (collidersQuickRightMid[i].gameObject != gameObject)
                {
                    gRightMidCheck = true;
                }
            }

            Collider2D[] collidersQuickLeft = Physics2D.OverlapCircleAll(m_GroundL.position, k_GroundedRadius, m_WhatIsQuickSaveGround);
            for (int i = 0; i < collidersQuickLeft.Length; i++)
            {
                if (collidersQuickLeft[i].gameObject != gameObject)
                {
                    gLeftCheck = true;
                }
            }

            Collider2D[] collidersQuickLeftMid = Physics2D.OverlapCircleAll(m_GroundLM.position, k_GroundedRadius, m_WhatIsQuickSaveGround);
            for (int i = 0; i < collidersQuickLeftMid.Length; i++)
            {
                if (collidersQuickLeftMid[i].gameObject != gameObject)
                {
                    gLeftMidCheck = true;
                }
            }



            // Two circles per side; a hit on either sets the flag, refreshes that side's wall-jump
            // window and, while canJump is false, calls DashEnd.
            Collider2D[] collidersL = Physics2D.OverlapCircleAll(wallCheckL.position, k_SideRadius, m_WhatCanClimb);
            for (int i = 0; i < collidersL.Length; i++)
            {
                if (collidersL[i].gameObject != gameObject)
                {
                    canClimbL = true;
                    lastChanceWallJumpL = Time.time + wallJumpHandicap;

                    if (!canJump)
                    {
                        DashEnd();
                    }
                }
            }

            Collider2D[] collidersR = Physics2D.OverlapCircleAll(wallCheckR.position, k_SideRadius, m_WhatCanClimb);
            for (int i = 0; i < collidersR.Length; i++)
            {
                if (collidersR[i].gameObject != gameObject)
                {
                    canClimbR = true;
                    lastChanceWallJumpR = Time.time + wallJumpHandicap;
                    if (!canJump)
                    {
                        DashEnd();
                    }
                }
            }

            Collider2D[] collidersL2 = Physics2D.OverlapCircleAll(wallCheckL2.position, k_SideRadius, m_WhatCanClimb);
            for (int i = 0; i < collidersL2.Length; i++)
            {
                if (collidersL2[i].gameObject != gameObject)
                {
                    canClimbL = true;
                    lastChanceWallJumpL = Time.time + wallJumpHandicap;

                    if (!canJump)
                    {
                        DashEnd();
                    }
                }
            }

            Collider2D[] collidersR2 = Physics2D.OverlapCircleAll(wallCheckR2.position, k_SideRadius, m_WhatCanClimb);
            for (int i = 0; i < collidersR2.Length; i++)
            {
                if (collidersR2[i].gameObject != gameObject)
                {
                    canClimbR = true;
                    lastChanceWallJumpR = Time.time + wallJumpHandicap;
                    if (!canJump)
                    {
                        DashEnd();
                    }
                }
            }

            // A ceiling hit during a dash only stops the dash particle; the dash itself continues.
            Collider2D[] collidersC = Physics2D.OverlapCircleAll(m_CeilingCheck.position, k_GroundedRadius, m_WhatCanClimb);
            for (int i = 0; i < collidersC.Length; i++)
            {
                if (collidersC[i].gameObject != gameObject && dashing)
                {
                    DustDashKickStop();
                }
            }

            #region Rope grabbing
            Collider2D colliderRope = Physics2D.OverlapCircle(grabCheck.position, k_GrabRadius, m_WhatIsRope);
            if (colliderRope)
            {
                // While touching a rope the ground-jump window stays open, so a jump from the rope
                // takes the grounded path.
                lastChanceJump = Time.time + jumpHandicap;

                // Grabbing happens once per contact, and only after the canGrabTime delay since
                // the last release.
                if (Time.time >= canGrabTime && !ropeGrabbed)
                {
                    RopeGrabbed();
                }
                if (ropeGrabbed)
                {
                    // Each step while held, the rope is told about this player.
                    colliderRope.GetComponent<SlidingRope>().RopeGrabbed(this);
                }
                // Keeps the push at the limit while touching the rope, so after letting go the
                // player carries a rightward push that decays by 0.25 per step.
                exteriorVelocity = exteriorVelocityLimit;
            }
            else
            {
                if (ropeGrabbed)
                {
                    RopeReleased();
                }
            }
            #endregion

            // While falling without a wall, extra gravity applies; at a wall, the first contact
            // step cuts vertical speed to a tenth, then climbFallMultiplier applies.
            if (m_Rigidbody2D.velocity.y < 0)
            {
                if (!canClimbL && !canClimbR)
                {
                    m_Rigidbody2D.velocity += Vector2.down * m_Rigidbody2D.gravityScale * (fallMultiplier - 1) * Time.fixedDeltaTime;
                }
                else
                {
                    if (notTouchingWall)
                    {
                        m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, m_Rigidbody2D.velocity.y / 10f);
                    }
                    m_Rigidbody2D.velocity += Vector2.down * m_Rigidbody2D.gravityScale * (climbFallMultiplier - 1) * Time.fixedDeltaTime;

                }
            }
            else if (m_Rigidbody2D.velocity.y > 0 && !controllerManager.jumpPressed)
            {
                m_Rigidbody2D.velocity += Vector2.down * m_Rigidbody2D.gravityScale * (lowJumpMultiplier - 1) * Time.fixedDeltaTime;
            }

            // Wall contact refreshes the air dash.
            if (canClimbL || canClimbR)
            {
                dashAvailable = true;
                if (notTouchingWall)
                {
                    notTouchingWall = false;
                }
            }
            else if (!canClimbL && !canClimbR && !notTouchingWall)
            {
                notTouchingWall = true;
            }

            // Movement applies only when not drowning and with menus closed; otherwise horizontal
            // speed is zeroed. When canMove is false or a dash is active, x is left alone, so
            // dash, rope and wall-jump velocities persist.
            if (!drowning && checkMenu.menusAway)
            {

                if (canMove && !dashing)
                {

                    // With movementSpeed 10 and move -1 this is -5; with an exteriorVelocity of 3,
                    // x velocity becomes -2.
                    attemptedVelocity = move * (stats.movementSpeed / 2f);


                    if (exteriorVelocity > exteriorVelocityLimit)
                    {
                        exteriorVelocity = exteriorVelocityLimit;
                    }else if (exteriorVelocity < -exteriorVelocityLimit)
                    {
                        exteriorVelocity = -exteriorVelocityLimit;
                    }
                    
                    {
                        m_Rigidbody2D.velocity = new Vector2(attemptedVelocity + exteriorVelocity, m_Rigidbody2D.velocity.y * rigidB0);
                    }
                }
            }
            else
            {
                m_Rigidbody2D.velocity = new Vector2(0, m_Rigidbody2D.velocity.y * rigidB0);
            }

            if (m_Grounded && move != 0 && movingSpeedX > 0.3f)
            {
                EmitDust();
            }

            m_Anim.SetInteger("movementIdleCheck", move);
            m_Anim.SetFloat("movementDirectionFloat", move);

            // Stored after use so the next step measures the distance moved during this one.
            oldPositionX = transform.localPosition.x;

            // A respawn point is saved only when the centre and all four edge probes hit, the
            // player is not drowning, and the accordion camera is not hijacking the view.
            if (m_Grounded && gLeftCheck && gLeftMidCheck && gRightCheck && gRightMidCheck && !drowning && (AccordionCamera.instance == null || !AccordionCamera.instance.hijackCamera))
            {
                lastLandPosition = transform.position;
            }

            // Keeps the touchingWall animator flag in step with this step's wall contact.
            if (!canClimbL && !canClimbR)
            {
                if (m_Anim.GetBool("touchingWall"))
                {
                    m_Anim.SetBool("touchingWall", false);
                }
            }
            if (canClimbL || canClimbR)
            {
                if (!m_Anim.GetBool("touchingWall"))
                {
                    m_Anim.SetBool("touchingWall", true);
                }
            }

            // Sliding down a wall while airborne plays wall dust and starts the sliding sound if
            // it is not already playing.
            if (canClimbL && m_Rigidbody2D.velocity.y < 0 && inAir)
            {
                WallDust(0);

                if (!audioManager.gameObject.transform.Find("Sound_11_SlidingOnSand").GetComponent<AudioSource>().isPlaying)
                {
                    audioManager.PlaySound("SlidingOnSand");
                }

            }
            if (canClimbR && m_Rigidbody2D.velocity.y < 0 && inAir)
            {
                WallDust(1);

                if (!audioManager.gameObject.transform.Find("Sound_11_SlidingOnSand").GetComponent<AudioSource>().isPlaying)
                {
                    audioManager.PlaySound("SlidingOnSand");
                }
            }
            // Read as (no wall on either side) or (not in the air).
            if (!canClimbL && !canClimbR || !inAir)
            {
                audioManager.StopSound("SlidingOnSand");
            }


            // Applied after all gravity changes, so no fall exceeds maxFallSpeed.
            if (m_Rigidbody2D.velocity.y < -maxFallSpeed)
            {
                m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, -maxFallSpeed);
            }

            m_Anim.SetBool("DashAvailable", dashAvailable);

            // A held rope overrides all velocity set above; holding left divides the rope velocity
            // by 1.75 and plays hand dust.
            if (ropeGrabbed)
            {
                if (controllerManager.controllerMove.x < 0)
                {
                    HandDust();
                    m_Rigidbody2D.velocity = lastRopeVelocity / 1.75f;
                }
                else
                {
                    m_Rigidbody2D.velocity = lastRopeVelocity;
                }
            }
        }
    }

    /// <summary>
    /// Draws every probe circle at the same position and radius that FixedUpdate uses, so the
    /// probes can be tuned in the editor.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(m_GroundCheck.position, k_GroundedRadius);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(m_GroundR.position, k_GroundedRadius);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(m_GroundRM.position, k_GroundedRadius);
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(m_GroundL.position, k_GroundedRadius);
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(m_GroundLM.position, k_GroundedRadius);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(wallCheckL.position, k_SideRadius);

        Gizmos.color = Color.white;
        Gizmos.DrawSphere(wallCheckR.position, k_SideRadius);

        Gizmos.color = Color.white;
        Gizmos.DrawSphere(wallCheckL2.position, k_SideRadius);

        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(wallCheckR2.position, k_SideRadius);

        Gizmos.color = Color.green;
        Gizmos.DrawSphere(grabCheck.position, k_GrabRadius);
    }

    /// <summary>
    /// Per-frame input: does nothing while the camera pans, otherwise handles the move direction,
    /// drop-through, air dash, jumps and the dash timeout.
    /// </summary>
    public void Update()
    {
        if (PublicCamera.instance != null && PublicCamera.instance.panning)
        {
        }
        else
        {
            // Refreshes the jump flags before anything below reads them.
            controllerManager.UpdateJump();


            if (controllerManager.controllerMove.x > 0)
            {
                move = 1;
            }
            else if (controllerManager.controllerMove.x < 0)
            {
                move = -1;
            }
            else
            {
                move = 0;
            }

            // Once downFallTime has passed, the player returns from layer 15 to layer 8 only after
            // the stick is no longer held down past -0.8.
            if (Time.time >= downFallTimeEnd)
            {
                if (gameObject.layer == 15 && controllerManager.controllerMove.y >= -0.8f)
                {
                    particleController.CmdChangeLayer(8);
                }
            }
            // A fresh down press without jump moves the player to layer 15 and starts the drop
            // timer.
            if (!downJustPressed && controllerManager.controllerMove.y < -0.8f && !controllerManager.jumpPressed)
            {
                particleController.CmdChangeLayer(15);
                downFallTimeEnd = Time.time + downFallTime;
                downJustPressed = true;
            }


            #region Air Dash
            if (dashAvailable && !drowning)
            {
                // An air dash needs a press outside the ground and both wall-jump windows, so a
                // press inside any window jumps instead.
                if (controllerManager.jumpJustPressed && Time.time > lastChanceJump && Time.time > lastChanceWallJumpL && Time.time > lastChanceWallJumpR)
                {
                    // Runs before the jump block; DashKick sets canJump false, so the same press
                    // cannot also jump.
                    if (dashAvailable && !m_Grounded && inAir && !canClimbL && !canClimbR)
                    {
                        DashKick();
                    }
                }
            }
            #endregion

            if (canMove && !drowning && controllerManager.controllerMove.y > -0.8f && downJustPressed)
            {
                downJustPressed = false;
            }

            #region Jump

            if (canJump)
            {
                if (!jump && checkMenu.menusAway && controllerManager.jumpJustPressed)
                {
                    jump = true;
                }
                else
                {
                    jump = false;
                }

                // Extra jumps are spent first; grounded steps refill secretJumps, so with
                // extraJumps above zero a ground press also takes this branch.
                if (secretJumps > 0 && jump)
                {
                    bool wasGrounded = m_Grounded;
                    m_Grounded = false;
                    if (wasGrounded)
                    {
                        DustJump();
                    }
                    Jump();
                    secretJumps--;
                }

                // Inside the late-jump window with no extra jumps left, a press jumps; setting
                // lastChanceJump to now closes the window.
                if (Time.time <= lastChanceJump)
                {
                    if (secretJumps == 0 && jump)
                    {
                        m_Grounded = false;
                        DustJump();
                        Jump();
                        lastChanceJump = Time.time;
                    }
                }
                else
                {
                    // Wall jumps only outside the ground window. A left wall pushes right: with
                    // movementSpeed 10 and jumpForce 20, velocity becomes (5, 18).
                    if (Time.time <= lastChanceWallJumpL && jump && !m_Grounded)
                    {
                        m_Rigidbody2D.velocity = new Vector2(stats.movementSpeed / 2f, stats.jumpForce * 0.9f);
                        attemptedVelocity = stats.movementSpeed / 2f;
                        StartCoroutine("wallJumpedL");
                    }

                    // Runs after the left check, so with both walls touched the right-wall jump's
                    // velocity is the one kept.
                    if (Time.time <= lastChanceWallJumpR && jump && !m_Grounded)
                    {
                        m_Rigidbody2D.velocity = new Vector2(-stats.movementSpeed / 2f, stats.jumpForce * 0.9f);
                        attemptedVelocity = -(stats.movementSpeed / 2f);
                        StartCoroutine("wallJumpedR");
                    }
                }
            }
            #endregion

            #region Ending the actual dash
            // A dash ends at stats.dashingTimeMax, or earlier when jump is released after
            // dashingTimeMin; with 0.2 and 0.5, a tap dashes 0.2 s and a hold 0.5 s.
            if (!canJump && !drowning)
            {
                if (Time.time >= dashingTimeEnd || (!controllerManager.jumpPressed && Time.time >= dashingTimeEndMin))
                {
                    DashEnd();
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Ends any dash, zeros gravity and velocity, refills jumps and the dash, and locks input; from
    /// here on, FixedUpdate drives velocity from lastRopeVelocity.
    /// </summary>
    private void RopeGrabbed()
    {
        DashEnd();
        ropeGrabbed = true;
        lArmSprite.sortingLayerName = "Default";
        if (!m_Anim.GetBool("grabRope"))
        {
            m_Anim.SetBool("grabRope", true);
        }
        dashAvailable = true;
        m_Rigidbody2D.gravityScale = 0f;
        m_Rigidbody2D.velocity = new Vector2(0, 0);
        canJump = true;
        canMove = false;
        secretJumps = stats.extraJumps;

    }

    /// <summary>
    /// Jump calls this on every jump, not only from a rope, so each jump restores gravity, unlocks
    /// input and blocks rope grabbing for canGrabGap.
    /// </summary>
    private void RopeReleased()
    {
        canGrabTime = Time.time + canGrabGap;
        ropeGrabbed = false;
        lArmSprite.sortingLayerName = "Player";
        if (m_Anim.GetBool("grabRope"))
        {
            m_Anim.SetBool("grabRope", false);
        }
        m_Rigidbody2D.gravityScale = ogGravity;
        canMove = true;
        dashAvailable = true;
    }

    /// <summary>
    /// Starts a dash on layer 20 with gravity off, sets both end times, and locks movement and
    /// jumping until DashEnd.
    /// </summary>
    private void DashKick()
    {
        particleController.CmdChangeLayer(20);

        dashing = true;
        m_Rigidbody2D.gravityScale = 0;

        particleController.PlaySound(1);

        dashingTimeEndMin = Time.time + dashingTimeMin;
        dashingTimeEnd = Time.time + stats.dashingTimeMax;
        m_Anim.SetBool("dashKicking", true);
        canJump = false;
        canMove = false;
        DustDashKick();
        dashAvailable = false;

        
        


        if (controllerManager.controllerNumber == 0)
        {
            // Zero input dashes right. Input (1,1) normalizes to about (0.707, 0.707): rotZ is 45
            // and velocity is about 21.2 on each axis at dashingSpeed 30.
            Vector2 dir = controllerManager.controllerMove;
            if (dir == new Vector2(0f, 0f))
            {
                dir = new Vector2(1, 0f);
            }
            dir.Normalize();
            float rotZ = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            if (dir.x >= 0f)
            {
                graphics.rotation = Quaternion.Euler(0, 0, rotZ);
            }
            // Leftward dashes flip the graphics about x and negate the angle, so the sprite is not
            // drawn upside down.
            if (dir.x < 0)
            {
                graphics.rotation = Quaternion.Euler(-180, graphics.rotation.y, -rotZ);
            }
            m_Rigidbody2D.velocity = dir * dashingSpeed;

        }
        else
        {
            Vector2 dir = controllerManager.controllerMove;
            if (dir == new Vector2(0f, 0f))
            {
                dir = new Vector2(1, 0f);
            }
            dir.Normalize();
            float rotZ = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            if (dir.x >= 0f)
            {
                graphics.rotation = Quaternion.Euler(0, 0, rotZ);
            }
            if (dir.x < 0)
            {
                graphics.rotation = Quaternion.Euler(-180, graphics.rotation.y, -rotZ);
            }
            m_Rigidbody2D.velocity = dir * dashingSpeed;
        }
    }

    /// <summary>
    /// Called from many paths, also when no dash is active: while panning every step, on wall
    /// contact with canJump false, and on rope grab. Each call returns the player to layer 8,
    /// restores gravity, quarters velocity, clears rotation and unlocks movement and jumping.
    /// </summary>
    private void DashEnd()
    {
        particleController.CmdChangeLayer(8);

        DustDashKickStop();
        m_Rigidbody2D.gravityScale = ogGravity;
        m_Rigidbody2D.velocity *= 0.25f;
        m_Anim.SetBool("dashKicking", false);
        dashing = false;
        graphics.rotation = Quaternion.Euler(graphics.eulerAngles.x, graphics.eulerAngles.y, 0);
        canMove = true;
        canJump = true;
    }

    /// <summary>
    /// Locks input for wallJumpDelay so the wall push survives, and refreshes the dash.
    /// </summary>
    IEnumerator wallJumpedL()
    {
        canMove = false;
        dashAvailable = true;
        audioManager.PlaySound("Jump");

        WallDust(0);
        yield return new WaitForSeconds(wallJumpDelay);
        canMove = true;
    }

    IEnumerator wallJumpedR()
    {
        canMove = false;
        dashAvailable = true;
        audioManager.PlaySound("Jump");

        WallDust(1);

        yield return new WaitForSeconds(wallJumpDelay);
        canMove = true;
    }

    /// <summary>
    /// The particle helpers below skip the call when no ParticleController was found.
    /// </summary>
    public void DustDashKick()
    {
        if (particleController != null)
        {
            particleController.CmdPlayParticle(0);
        }
    }

    public void DustDashKickStop()
    {
        if (particleController != null)
        {
            particleController.CmdStopParticle(0);
        }
    }

    /// <summary>
    /// The sound is skipped without an AudioManager; the particle call has no null check.
    /// </summary>
    public void QiGainParticle()
    {

        if (audioManager != null)
        {
            audioManager.PlaySound("GainQi");
        }

        particleController.CmdPlayParticle(6);
    }

    public void HealParticle()
    {
        if (particleController != null)
        {

            particleController.CmdPlayParticle(7);
        }
    }

    public void DustJump()
    {
        if (particleController != null)
        {
            particleController.CmdPlayParticle(5);
        }
    }

    /// <summary>
    /// 0 plays the left-wall particle and any other value plays the right-wall one; it also sets
    /// touchingWall on the animator.
    /// </summary>
    public void WallDust (int i)
    {
        m_Anim.SetBool("touchingWall", true);
        if (i == 0)
        {
            if (particleController != null)
            {
                particleController.CmdPlayParticle(3);
            }
        }
        else
        {
            if (particleController != null)
            {
                particleController.CmdPlayParticle(4);
            }
        }
    }

    /// <summary>
    /// Plays sound slot 0 through the ParticleController.
    /// </summary>
    public void TakeFootStep()
    {
        if (particleController != null)
        {
            particleController.PlaySound(0);
        }
    }

    public void LandingDust()
    {
        if (particleController != null)
        {
            particleController.CmdPlayParticle(2);
        }
    }

    /// <summary>
    /// Uses PlayParticle rather than the Cmd variant, as does EmitDust.
    /// </summary>
    public void HandDust()
    {
        if (particleController != null)
        {
            particleController.PlayParticle(8);
        }
    }

    public void EmitDust()
    {
        if (particleController != null)
        {
            particleController.PlayParticle(1);
        }
    }

    /// <summary>
    /// Pushes against recoilX when the animator's mouseDirection flag is true and along it
    /// otherwise, using AddForce's default force mode.
    /// </summary>
    public void Recoiling (float recoilX)
    {
        if (m_Anim.GetBool("mouseDirection"))
        {
            m_Rigidbody2D.AddForce(new Vector2(-recoilX, 0));
        }
        else
        {
            m_Rigidbody2D.AddForce(new Vector2(recoilX, 0));
        }
    }

    /// <summary>
    /// Moves the player 3 units above lastLandPosition, only while stats.alive, and leaves velocity
    /// unchanged.
    /// </summary>
    public void ReturnToLand()
    {
        if (stats.alive)
        {
            transform.position = lastLandPosition + new Vector2(0, 3f);
        }
    }

    /// <summary>
    /// true freezes the player in place with gravity off and input locked; false restores gravity
    /// and input.
    /// </summary>
    public void FloatInWater (bool onOrOff)
    {
        if (onOrOff)
        {
            drowning = true;
            canMove = false;
            canJump = false;
            m_Rigidbody2D.gravityScale = 0f;
            m_Rigidbody2D.velocity = new Vector3(0, 0, 0);
        }
        else
        {
            drowning = false;
            canMove = true;
            canJump = true;
            m_Rigidbody2D.gravityScale = ogGravity;
        }
    }

    /// <summary>
    /// Sets velocity to straight up, dropping any horizontal speed until the next FixedUpdate sets
    /// it from input; with jumpForce 20 this is (0, 20). RopeReleased runs first so gravity is
    /// restored.
    /// </summary>
    public void Jump()
    {
        RopeReleased();
        audioManager.PlaySound("Jump");
        m_Anim.SetBool("Ground", false);

        m_Rigidbody2D.velocity = Vector2.up * stats.jumpForce;
    }
}
