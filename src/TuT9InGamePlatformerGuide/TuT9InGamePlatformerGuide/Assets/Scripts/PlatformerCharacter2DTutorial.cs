/*
 * Drives a 2D platformer character. Each physics step it probes for ground, quick-save ground and
 * climbable walls with overlap circles, shapes falling and jumping gravity, sets horizontal
 * velocity, and feeds animator parameters and sounds. Update reads controller input once per frame
 * and turns presses into timestamped windows (jumpTimer, lastChanceJump, lastChanceWallJumpL/R),
 * so a jump still counts slightly before landing or slightly after leaving ground or a wall. A
 * dash kick zeroes gravity and launches the character along the stick direction until DashEnd
 * restores gravity, steering and jumping. Water floating, recoil and returning to the last safe
 * spot are public calls.
 */
using System;
using System.Collections;
using UnityEngine;
/// <summary>
/// This is a heavily modified version of Unity's PlatformerCharacter2D script. The basic game mechanics 
/// have been evolved to fit the style of the show!
/// </summary>
public class PlatformerCharacter2DTutorial : MonoBehaviour 
{
	// A mask determining what is ground to the character.
	[SerializeField] private LayerMask m_WhatIsGround;
	// A mask determining what is a save point to the character.
	[SerializeField] private LayerMask m_WhatIsQuickSaveGround;
	// A mask determining what you can climb.
	[SerializeField] private LayerMask m_WhatCanClimb;
	/// <summary>
	/// Radius of the main ground probe and of the four quick-save ground probes.
	/// </summary>
	public float k_GroundedRadius = .35f;
	/// <summary>
	/// Radius of the four wall probes.
	/// </summary>
	public float 	 k_SideRadius            = 0.5f;
	/// <summary>
	/// Factor applied to the kept vertical velocity whenever FixedUpdate rewrites horizontal
	/// velocity; at 1 the vertical speed is unchanged.
	/// </summary>
	private int				 rigidB0				 = 1;
	/// <summary>
	/// While falling with no wall contact, each step adds
	/// gravityScale*(fallMultiplier-1)*fixedDeltaTime downward; with gravityScale 3 and a 0.02 step
	/// that is 3*1.5*0.02 = 0.09.
	/// </summary>
	public float			 fallMultiplier			 = 2.5f;
	/// <summary>
	/// Same formula, applied while rising with jump released, so letting go early cuts the jump
	/// short.
	/// </summary>
	public float			 lowJumpMultiplier		 = 2f;
	public float             maxFallSpeed            = 70f;
	/// <summary>
	/// Replaces fallMultiplier in the formula while a wall probe touches, giving a wall slide.
	/// </summary>
	public float			 climbFallMultiplier     = 5f;
	/// <summary>
	/// How long a down press keeps the character on layer 15.
	/// </summary>
	public float			 downFallTime            = .5f;
	/// <summary>
	/// Time until which a jump press is still honoured; -1 means no press is pending, and Jump sets
	/// it back to -1.
	/// </summary>
	private float            jumpTimer               =-1;
	/// <summary>
	/// Grace time after the last grounded step during which a jump still counts as a ground jump.
	/// </summary>
	public float             jumpHandicap            = .1f;
	/// <summary>
	/// Buffer time after a press during which landing or touching a wall still triggers the jump.
	/// </summary>
	public float             jumpTimerHandicap       = .1f;
	public float             wallJumpHandicap        = .1f;
	/// <summary>
	/// Minimum dash length before releasing jump may end it.
	/// </summary>
	public float			 dashingTimeMin			 = .2f;
	public float			 dashingSpeed			 = 30f;
	/// <summary>
	/// True when the previous step had no wall contact, so the first falling step on a wall divides
	/// vertical speed by 10 just once.
	/// </summary>
	private bool			 notTouchingWall         = true;
	private bool			 dashAvailable 			 = true;
	/// <summary>
	/// False exactly while a dash is active: DashKick clears it and DashEnd sets it, and Update and
	/// the wall probes use it as the dash-active flag.
	/// </summary>
	private bool			 canJump                 = true;
	public ControllerManager controllerManager;
	private ParticleControllerTutorial particleController;
	public PlayerStatsTutorial						   stats;
	public Transform	     m_GroundCheck;							// A position marking where to check if the player is grounded.
	[HideInInspector] public bool      m_Grounded;							// Whether or not the player is grounded.
	private bool             canClimbL	;
	private bool             canClimbR;
	public Transform	     m_CeilingCheck;							// A position marking where to check for ceilings
	public Transform         m_GroundR;
	public Transform         m_GroundL;
	public Transform         m_GroundRM;
	public Transform         m_GroundLM;
	public Transform		 wallCheckL;
	public Transform		 wallCheckR;
	public Transform		 wallCheckL2;
	public Transform		 wallCheckR2;
	private Animator         m_Anim;								// Reference to the player's animator component.
	[HideInInspector] public Rigidbody2D     m_Rigidbody2D;
	[HideInInspector] public bool			 canMove;
	private bool			 inAir;
	/// <summary>
	/// Extra jumps left; refilled from stats.extraJumps on every grounded step.
	/// </summary>
	private int			     secretJumps;
	private AudioManager	 audioManager;
	private bool gRightCheck;
	private bool gRightMidCheck;
	private bool gLeftCheck;
	private bool gLeftMidCheck;
	private int playerNumber;
	/// <summary>
	/// X position from the previous physics step, in local space, so it is measured relative to a
	/// moving platform while parented to one.
	/// </summary>
	private float oldPositionX;
	private float movingSpeedX;
	private float downFallTimeEnd;
	public  float wallJumpDelay;
	/// <summary>
	/// Gravity scale captured in Start and restored after dashes and water.
	/// </summary>
	private float ogGravity;
	/// <summary>
	/// Last spot where the character was grounded and all four quick-save probes touched;
	/// ReturnToLand uses it.
	/// </summary>
	[HideInInspector] public Vector2 lastLandPosition;
	private bool drowning;
	private CheckMenus checkMenu;
	private bool jump;
	private bool downJustPressed;
	private InputManager inputManager;
	private float lastChanceJump;
	private float lastChanceWallJumpL;
	private float lastChanceWallJumpR;
	private float dashingTimeEnd;
	private float dashingTimeEndMin;

	private Transform graphics;
	private bool dashing;
	private bool onMovingPlat;
	private float attemptedVelocity;
	[HideInInspector]
	public float exteriorVelocity;
	/// <summary>
	/// Stick direction reduced to -1, 0 or 1 in Update.
	/// </summary>
	public int move;
	public int cameraNumber;
	public float exteriorVelocityLimit = 20f;
	/// <summary>
	/// Needs a GameObject named "UIOverlay" with CheckMenus and a PlayerTutorial on this object.
	/// Gravity is read here, before any dash or water call changes it.
	/// </summary>
	private void Start()
	{
		// Setting up references.
		m_Anim = GetComponent<Animator>();
		m_Rigidbody2D = GetComponent<Rigidbody2D>();
		canMove = true;
		GameObject UIOverlay = GameObject.Find("UIOverlay");
		checkMenu = UIOverlay.GetComponent<CheckMenus>();
		inputManager = InputManager.instance;
			
		audioManager = AudioManager.instance;
		if (audioManager == null)
		{
			Debug.LogError("No audiomanager found");
		}
		playerNumber = GetComponent<PlayerTutorial>().playerNumber;
		ogGravity = m_Rigidbody2D.gravityScale;
		particleController = GetComponent<ParticleControllerTutorial>();

		graphics = transform.Find("Graphics");
		if(graphics == null)
		{
			Debug.LogError("Graphics transform not found");
		}
		
	}

	/// <summary>
	/// Per-step physics: decay outside push, probe surroundings, shape gravity, steer, then update
	/// effects and clamp fall speed.
	/// </summary>
	private void FixedUpdate()
	{
		if (exteriorVelocity > 0)
		{
			exteriorVelocity -= .5f;
		}
		else if (exteriorVelocity < 0)
		{
			exteriorVelocity += .5f;
		}
		// Compared with oldPositionX, which is written near the end of the previous step.
		movingSpeedX = Mathf.Abs(transform.localPosition.x - oldPositionX);

		m_Anim.SetFloat("Speed", movingSpeedX);
		m_Anim.SetFloat("airDirection", m_Rigidbody2D.velocity.y);

		// Every probe flag is cleared first, so each reflects only this step's overlaps.
		m_Grounded = false;

		gRightCheck = false;
		gRightMidCheck = false;
		gLeftCheck = false;
		gLeftMidCheck = false;
		canClimbL = false;
		canClimbR = false;
		onMovingPlat = false;
		// The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
		Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
		// Any overlapping collider other than this object counts as ground. Being grounded refills
		// extra jumps, opens the grace window and re-enables the dash. It ends a dash only when
		// not moving upward, so an upward dash started near the ground is not cut off.
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].gameObject != gameObject)
			{
				m_Grounded = true;
				secretJumps = stats.extraJumps;
				
				lastChanceJump = Time.time + jumpHandicap;
				if(dashing &&  m_Rigidbody2D.velocity.y < .01f)
				{
					DashEnd();
				}

				dashAvailable = true;
				// Parenting to the platform makes it carry the character; this is skipped while
				// floating in water.
				if(colliders[i].CompareTag("MovingPlatform") && drowning == false)
				{
					onMovingPlat = true;
					transform.SetParent(colliders[i].gameObject.transform);
				}
			}
		}
		// Unparents whenever no moving platform was hit this step.
		if(onMovingPlat == false)
		{
			transform.parent = null;
		}

		// Fires the landing effects once per airborne period; inAir is set while ungrounded and
		// cleared here, and the velocity check skips steps where the character is still rising
		// past the ground probe.
		if (m_Grounded && inAir &&  m_Rigidbody2D.velocity.y < .1f)
		{
			if (drowning == false)
			{
				audioManager.PlaySound("LandingFootsteps");

				LandingDust();
			}
			
			m_Anim.SetBool("Ground", true);
			inAir = false;
		}

		if (m_Grounded == false)
		{
			inAir = true;


			m_Anim.SetBool("Ground", false);
		}


		// The four quick-save probes use their own layer mask and are only combined at the
		// safe-spot check below.
		foreach (var collider in Physics2D.OverlapCircleAll(m_GroundR.position, k_GroundedRadius, m_WhatIsQuickSaveGround))
		{

			if (collider.gameObject != gameObject)
			{
				gRightCheck = true;
			}
		}

		foreach (var collider in Physics2D.OverlapCircleAll(m_GroundRM.position, k_GroundedRadius, m_WhatIsQuickSaveGround))
		{

			if (collider.gameObject != gameObject)
			{
				gRightMidCheck = true;
			}
		}

		foreach (var collider in Physics2D.OverlapCircleAll(m_GroundL.position, k_GroundedRadius, m_WhatIsQuickSaveGround))
		{

			if (collider.gameObject != gameObject)
			{
				gLeftCheck = true;
			}
		}

		foreach (var collider in Physics2D.OverlapCircleAll(m_GroundLM.position, k_GroundedRadius, m_WhatIsQuickSaveGround))
		{

			if (collider.gameObject != gameObject)
			{
				gLeftMidCheck = true;
			}
		}

		// Two probes per side. Each hit refreshes that side's wall-jump window and ends an active
		// dash.
		foreach (var collider in Physics2D.OverlapCircleAll(wallCheckL.position, k_SideRadius, m_WhatCanClimb))
		{

			if (collider.gameObject != gameObject)
			{
				canClimbL = true;
				lastChanceWallJumpL = Time.time + wallJumpHandicap;
				if (canJump == false)
				{
					DashEnd();
				}
			}
		}
		foreach (var collider in Physics2D.OverlapCircleAll(wallCheckR.position, k_SideRadius, m_WhatCanClimb))
		{

			if (collider.gameObject != gameObject)
			{
				canClimbR = true;
				lastChanceWallJumpR = Time.time + wallJumpHandicap;
				if (canJump == false)
				{
					DashEnd();
				}
			}
		}
		foreach (var collider in Physics2D.OverlapCircleAll(wallCheckL2.position, k_SideRadius, m_WhatCanClimb))
		{

			if (collider.gameObject != gameObject)
			{
				canClimbL = true;
				lastChanceWallJumpL = Time.time + wallJumpHandicap;
				if (canJump == false)
				{
					DashEnd();
				}
			}
		}
		foreach (var collider in Physics2D.OverlapCircleAll(wallCheckR2.position, k_SideRadius, m_WhatCanClimb))
		{

			if (collider.gameObject != gameObject)
			{
				canClimbR = true;
				lastChanceWallJumpR = Time.time + wallJumpHandicap;
				if (canJump == false)
				{
					DashEnd();
				}
			}
		}

		
		// Example of the first falling step against a wall: -20 becomes -2, then the climb formula
		// adds its pull.
		if (m_Rigidbody2D.velocity.y < 0)
		{
			if (canClimbL == false && canClimbR == false)
			{
				m_Rigidbody2D.velocity += Vector2.down * m_Rigidbody2D.gravityScale * (fallMultiplier - 1) * Time.fixedDeltaTime;
			}
			else
			{
				if (notTouchingWall)
				{
					m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, m_Rigidbody2D.velocity.y / 10);
				}
				m_Rigidbody2D.velocity += Vector2.down * m_Rigidbody2D.gravityScale * (climbFallMultiplier - 1) * Time.fixedDeltaTime;
			}

		}
		else if(m_Rigidbody2D.velocity.y > 0 && !controllerManager.jumpPressed)
		{
			m_Rigidbody2D.velocity += Vector2.down * m_Rigidbody2D.gravityScale * (lowJumpMultiplier - 1) * Time.fixedDeltaTime;
		}

		// Updated after gravity shaping, so the divide-by-10 above sees the previous step's
		// contact state.
		if(canClimbL || canClimbR)
		{
			dashAvailable = true;
			if(notTouchingWall == true)
			{
				notTouchingWall = false;
			}
		}
		else if(canClimbL == false && canClimbR == false && notTouchingWall == false)
		{
			notTouchingWall = true;
		}

		// With menus away, not in water, steering allowed and not dashing, x velocity becomes
		// move*movementSpeed/2 plus the clamped push; move 1, speed 16 and push 25 with limit 20
		// give 8+20 = 28. While dashing or during a wall-jump delay, x is left alone so the
		// impulse survives.
		if(!drowning && checkMenu.menusAway == true)
		{
			if(canMove && !dashing)
			{
				attemptedVelocity = move * (stats.movementSpeed / 2);
				if(exteriorVelocity > exteriorVelocityLimit)
				{
					exteriorVelocity = exteriorVelocityLimit;
				}
				else if(exteriorVelocity < -exteriorVelocityLimit)
				{
					exteriorVelocity = -exteriorVelocityLimit;
				}
				// Move the character
				m_Rigidbody2D.velocity = new Vector2(attemptedVelocity + exteriorVelocity, m_Rigidbody2D.velocity.y * rigidB0);
			}
		}
		else
		{
			// Menus open or floating in water: horizontal motion stops.
			m_Rigidbody2D.velocity = new Vector2(0, m_Rigidbody2D.velocity.y * rigidB0);
		}
		if (m_Grounded && move != 0 && movingSpeedX > 0.3f)
		{

			EmitDust();
			
		}

		m_Anim.SetInteger("movementIdleCheck", move);
		m_Anim.SetFloat("movementDirectionFloat", move);
		
		oldPositionX = transform.localPosition.x;

		// Requires all four edge probes, so a spot is recorded only when fully on quick-save
		// ground.
		if(m_Grounded && gLeftCheck && gLeftMidCheck && gRightCheck && gRightMidCheck && !drowning)
		{
			lastLandPosition = transform.position;
		}

		if((!canClimbL && !canClimbR && m_Anim.GetBool("touchingWall")))
		{
			
			m_Anim.SetBool("touchingWall", false);
		}

		if(canClimbL || canClimbR)
		{
			if(!m_Anim.GetBool("touchingWall"))
			{
				m_Anim.SetBool("touchingWall", true);
			}
			
		}
		// The sliding sound is started only if its child AudioSource is not already playing, so it
		// is not restarted every step.
		if (canClimbL && m_Rigidbody2D.velocity.y < 0 && inAir) 
		{ 
			WallDust(0);

			if(audioManager.gameObject.transform.Find("Sound_11_SlidingOnSand").GetComponent<AudioSource>().isPlaying == false)
			{
				audioManager.PlaySound("SlidingOnSand");
			}
		}
		if(canClimbR && m_Rigidbody2D.velocity.y < 0 && inAir) 
		{ 
			WallDust(1);

			if(audioManager.gameObject.transform.Find("Sound_11_SlidingOnSand").GetComponent<AudioSource>().isPlaying == false)
			{
				audioManager.PlaySound("SlidingOnSand");
			}
		}
		if((canClimbL == false && canClimbR == false)  || !inAir)
		{
			audioManager.StopSound("SlidingOnSand");
		}

		// Clamped last, after every downward addition this step.
		if (m_Rigidbody2D.velocity.y < -maxFallSpeed)
		{
			m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, -maxFallSpeed); 
		}

		m_Anim.SetBool("DashAvailable", dashAvailable);
		
	}

	/// <summary>
	/// Draws every probe circle in the editor with the same radius the physics checks use.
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
	}
	/// <summary>
	/// Per-frame input: direction, drop-through, dash trigger, buffered jumps and dash timeout.
	/// </summary>
	public void Update()
	{
		// Alot had to move here because of Unity's XInput handling. It will not detect GetAxis updates
		// more than once per frame.
		controllerManager.UpdateJump();
		if(controllerManager.controllerMove.x > 0)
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

		// shot down through the floor
		if (Time.time >= downFallTimeEnd && this.gameObject.layer == 15 && controllerManager.controllerMove.y >= -.8f)
		{
			particleController.ChangeLayer(8);
		}
		// downJustPressed blocks re-triggering until the stick is released; it is reset only
		// inside the steering block below.
		if (!downJustPressed && controllerManager.controllerMove.y < -.8f && controllerManager.jumpPressed == false)
		{
			particleController.ChangeLayer(15);
			downFallTimeEnd = Time.time + downFallTime;
			downJustPressed = true;
		}
		// A dash needs a press after the grace window, while airborne and away from walls.
		// DashKick clears canMove, so the same press skips the jump handling below.
		if (dashAvailable && !drowning && controllerManager.jumpJustPressed && Time.time > lastChanceJump && dashAvailable && m_Grounded == false && inAir && canClimbL == false && canClimbR == false)
		{ 
			DashKick();
		}

		if (canMove && !drowning)
		{
			// Read the jump input in Update so button presses aren't missed.
			if (jump == false && checkMenu.menusAway && controllerManager.jumpJustPressed)
			{
				jump = true;
				jumpTimer = Time.time + jumpTimerHandicap;
			}
			else
			{
				jump = false;
			}

			if(controllerManager.controllerMove.y > -.8f && downJustPressed == true)
			{
				downJustPressed = false;
			}

			// Extra jumps are tried first. Because grounding refills them, a ground jump with
			// extraJumps above 0 also goes through here and is refilled on the next grounded step.
			if(secretJumps > 0 && Time.time <= jumpTimer)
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

			

			// Grace-window jumps use this path only once extra jumps are spent or zero; wall jumps
			// are checked only after the grace window has closed.
			if (Time.time <= lastChanceJump)
			{
				if (secretJumps == 0 && Time.time <= jumpTimer)
				{
					m_Grounded = false;
					DustJump();

					
					Jump();
					
				}
			}
			else
			{
				if(Time.time <= lastChanceWallJumpL && Time.time <= jumpTimer)
				{
					// A left wall pushes the character right (positive x) at 0.9 of the jump
					// force; the coroutine then blocks steering so FixedUpdate does not overwrite
					// it.
					m_Rigidbody2D.velocity = new Vector2(stats.movementSpeed / 2, stats.jumpForce * .9f);
					attemptedVelocity = stats.movementSpeed / 2;
					StartCoroutine("wallJumpedL");
					
				}

				if(Time.time <= lastChanceWallJumpR && Time.time <= jumpTimer)
				{
					m_Rigidbody2D.velocity = new Vector2(-stats.movementSpeed / 2, stats.jumpForce * .9f);
					attemptedVelocity = -(stats.movementSpeed / 2);
					StartCoroutine("wallJumpedR");
				}
			}

		}
		if (canJump == false && !drowning)
		{
			// The dash ends at stats.dashingTimeMax, or earlier once jump is released after
			// dashingTimeMin.
			if (Time.time >= dashingTimeEnd || (!controllerManager.jumpPressed && Time.time >= dashingTimeEndMin))
			{
				DashEnd();
			}
		}
	}

	/// <summary>
	/// Starts a dash on layer 20 with zero gravity and blocks steering and jumping until DashEnd. A
	/// neutral stick dashes right. Stick (0.5, 0.5) normalises to about (0.707, 0.707), giving 45
	/// degrees and a velocity of about (21.2, 21.2) at speed 30. Leftward directions flip the
	/// graphics on x and mirror the angle.
	/// </summary>
	private void DashKick()
	{
		particleController.ChangeLayer(20);
		dashing = true;
		m_Rigidbody2D.gravityScale = 0;
		audioManager.PlaySound("Swoosh");
		dashingTimeEndMin = Time.time + dashingTimeMin;
		dashingTimeEnd = Time.time + stats.dashingTimeMax;
		m_Anim.SetBool("dashKicking", true);
		canJump = false;
		canMove = false;
		DustDashKick();
		dashAvailable = false;
		if (controllerManager.controllerNumber == 0)
		{
			Vector2 controllerVector = controllerManager.controllerMove;
			if (controllerVector == new Vector2(0, 0))
			{
				controllerVector = new Vector2(1, 0);
			}
			controllerVector.Normalize();
			float angle = Mathf.Atan2(controllerVector.y, controllerVector.x) * Mathf.Rad2Deg;
			if (controllerVector.x >= 0)
			{
				graphics.rotation = Quaternion.Euler(0, 0, angle);
			}
			if (controllerVector.x < 0)
			{
				graphics.rotation = Quaternion.Euler(-180, graphics.rotation.y, -angle);
			}

			m_Rigidbody2D.velocity = controllerVector * dashingSpeed;
		}
		else
		{
			Vector2 controllerVector = controllerManager.controllerMove;
			if (controllerVector == new Vector2(0, 0))
			{
				controllerVector = new Vector2(1, 0);
			}

			controllerVector.Normalize();


			float angle = Mathf.Atan2(controllerVector.y, controllerVector.x) * Mathf.Rad2Deg;

			if (controllerVector.x >= 0)
			{
				graphics.rotation = Quaternion.Euler(0, 0, angle);
			}
			if (controllerVector.x < 0)
			{
				graphics.rotation = Quaternion.Euler(-180, graphics.rotation.y, -angle);
			}


			m_Rigidbody2D.velocity = controllerVector * dashingSpeed;
		}

	}
	/// <summary>
	/// Restores layer 8, gravity, steering and jumping, and keeps a quarter of the velocity; 30
	/// becomes 7.5.
	/// </summary>
	private void DashEnd()
	{
		particleController.ChangeLayer(8);
		DustDashKickStop();
		m_Rigidbody2D.gravityScale = ogGravity;
		m_Rigidbody2D.velocity *= .25f;
		m_Anim.SetBool("dashKicking", false);
		dashing = false;
		canMove = true;
		canJump = true;
	}

	/// <summary>
	/// Blocks steering for wallJumpDelay seconds after a left wall jump and makes the dash
	/// available again.
	/// </summary>
	private IEnumerator wallJumpedL()
	{
		canMove = false;
		dashAvailable = true;
		audioManager.PlaySound("Jump");
		WallDust(0);
		yield return new WaitForSeconds(wallJumpDelay);
		canMove = true;
	}

	/// <summary>
	/// Mirror of wallJumpedL for the right wall.
	/// </summary>
	private IEnumerator wallJumpedR()
	{
		canMove = false;
		dashAvailable = true;
		audioManager.PlaySound("Jump");
		WallDust(1);
		yield return new WaitForSeconds(wallJumpDelay);
		canMove = true;
	}


	/// <summary>
	/// Each helper plays or stops the particle slot at the index it passes, and does nothing if the
	/// particle controller is absent.
	/// </summary>
	public void DustDashKick()
	{
		if (particleController != null)
		{
			particleController.PlayParticle(0);
		}
	}
	public void DustDashKickStop()
	{
		if (particleController != null)
		{
			particleController.StopParticle(0);
		}
	}
	/// <summary>
	/// The sound plays only if an audio manager exists.
	/// </summary>
	public void QiGainParticle()
	{
		if (audioManager != null)
		{
			audioManager.PlaySound("GainQi");
		}
		particleController.PlayParticle(6);
	}
	public void HealParticle()
	{
		if (particleController != null)
		{
			particleController.PlayParticle(7);
		}
	}
	public void DustJump()
	{
		if (particleController != null)
		{
			particleController.PlayParticle(5);
		}

	}

	/// <summary>
	/// 0 selects the left-wall dust and any other value the right-wall dust; the touchingWall
	/// animator flag is set in both cases.
	/// </summary>
	public void WallDust(int i)
	{
		m_Anim.SetBool("touchingWall", true);
		if (i == 0)
		{
			if (particleController != null)
			{
				particleController.PlayParticle(3);
			}
		}
		else
		{
			if (particleController != null)
			{
				particleController.PlayParticle(4);
			}
		}
	}

	/// <summary>
	/// The footstep sound is gated on the particle controller being present.
	/// </summary>
	public void TakeFootStep()
	{
		if (particleController != null)
		{
			audioManager.PlaySound("FootStep");
		}
	}

	public void LandingDust()
	{
		if (particleController != null)
		{
			particleController.PlayParticle(2);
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
	/// The animator's "mouseDirection" bool picks the side: true pushes toward negative x.
	/// </summary>
	public void Recoiling(float recoilX)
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
	/// Moves the character 3 units above the last safe spot, only while stats.alive.
	/// </summary>
	public void ReturnToLand()
	{
		if (stats.alive)
		{
			transform.position = lastLandPosition + new Vector2(0, 3);
		}
	}

	/// <summary>
	/// While on, the drowning flag also blocks parenting, landing effects, safe-spot updates, jump
	/// input and dashing. Turning it off restores gravity but leaves velocity at zero.
	/// </summary>
	public void FloatInWater(bool onOrOff)
	{
		if (onOrOff)
		{
			drowning = true;
			canMove = false;
			m_Rigidbody2D.gravityScale = 0;
			m_Rigidbody2D.velocity = new Vector3(0, 0, 0);
		}
		else
		{
			drowning = false;
			canMove = true;
			m_Rigidbody2D.gravityScale = ogGravity;
		}
	}
	/// <summary>
	/// Replaces the whole velocity with (0, jumpForce), x included; FixedUpdate restores the
	/// horizontal part on its next step when steering is allowed. It also re-enables the dash.
	/// </summary>
	public void Jump()
	{
		audioManager.PlaySound("Jump");
		m_Anim.SetBool("Ground", false);
		// Add a vertical force to the player.
		m_Rigidbody2D.velocity = Vector2.up * stats.jumpForce;
		// one jump per press: the press's jump timer is used up
		jumpTimer = -1;


		dashAvailable = true;
	}
}
