/*
 * Drives a walking, shooting enemy over Mirror. Each physics step, every peer turns its own
 * horizontal motion and ground contact into animator values. Only the server steers the enemy, and
 * only when it is active and no camera pan is running: it turns at ledges, stops to fire and aims
 * its head at the closest player. Firing is a timed server coroutine built on three shared flags,
 * shooting, stopAiming and bulletLoaded. ClientRpcs tell clients to play the sounds, animation and
 * particles and to spawn three spread beams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class BeamRobotAi : NetworkBehaviour {
    [SerializeField] public Objects objects;
    private float oldPositionX;
	[HideInInspector] public bool m_Grounded;
	const float k_GroundedRadius = 0.2f;
	[HideInInspector] public int moveDir;
	[HideInInspector] public int direction;
    private bool inAir;
	[SerializeField] public int moveSpeed = 10;
	[SerializeField] private LayerMask m_WhatIsGround;
	[SerializeField] private LayerMask m_WalkForwardBlocks;
	public FindClosest findClosest;
	public Transform sightLine;
    public int spread = 30;
    private bool shooting;
    private bool stopAiming;
    public int shootPause = 2;
    public float gunUpAnimTime = 0.5f;
    public float shootWindTime = 1;
    public float putGunAwayTime = 0.5f;
    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;
    private bool bulletLoaded;
    public EnemyActivator enemyActivator;

	void Start() {
        shooting = false;
        direction = -1;
        bulletLoaded = true;
	}
    void FixedUpdate() {
        // moveDir reflects actual motion since the last step, not the intended direction; x going
        // from 3.0 to 3.2 gives 1, and an unchanged x gives 0.
        if (transform.position.x > oldPositionX) {
            moveDir = 1;
        }
        else if (transform.position.x == oldPositionX) {
            moveDir = 0;
        }
        else if (transform.position.x < oldPositionX) {
            moveDir = -1;
        }

        objects.m_Anim.SetInteger("moveDir", moveDir);

        oldPositionX = transform.position.x;
        // The enemy is grounded if any collider on the ground layers, other than its own object,
        // overlaps a 0.2-radius circle at the ground check.
        m_Grounded = false;
		Collider2D[] colliders = Physics2D.OverlapCircleAll(objects.m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].gameObject != gameObject)
				m_Grounded = true;
		}
		objects.m_Anim.SetBool("Ground", m_Grounded);
		// During a pan the step ends here, so only the animator values above are updated.
		if(PublicCamera.instance != null && PublicCamera.instance.panning) {
            return;
        }
		// Clients stop here; movement, aiming and firing are decided on the server, and clients
		// get the effects through the Rpc methods.
		if(!isServer) return;
        if(!enemyActivator.active) return;

        if(!objects.enemy.dying) { 
    		// Each edge probe casts 2 units down. Only the active probe can trigger a turn: when
    		// the right probe finds no ground, the enemy turns left and the left probe takes over,
    		// and the reverse for the left probe. Because of this, the probe behind cannot flip
    		// the enemy back straight away.
    		RaycastHit2D right = Physics2D.Raycast(objects.rGChecker.position, Vector2.down, 2, m_WalkForwardBlocks);
            if(!right.collider) {
                if(objects.rGChecker.gameObject.activeSelf) {
                    direction = -1;
                    objects.lGChecker.gameObject.SetActive(true);
                    objects.rGChecker.gameObject.SetActive(false);
                }
            }
    		RaycastHit2D left = Physics2D.Raycast(objects.lGChecker.position, Vector2.down, 2, m_WalkForwardBlocks);
            if(!left.collider) {
                if(objects.lGChecker.gameObject.activeSelf) {
                    direction = 1;
                    objects.rGChecker.gameObject.SetActive(true);
                    objects.lGChecker.gameObject.SetActive(false);
                }
            }
            

            // inAir clears only once the enemy is grounded again and its vertical speed has
            // dropped below 0.1.
            if(m_Grounded && inAir) {
                if(objects.rb.velocity.y < 0.1f) {
                    inAir = false;
                }
            }
            if(!m_Grounded) {
                inAir = true;
            }
            // The enemy walks only when grounded and not shooting; otherwise horizontal speed is
            // zeroed and vertical speed is kept.
            if(m_Grounded && !shooting) {
                objects.rb.velocity = new Vector2(direction * moveSpeed, objects.rb.velocity.y);
            } else {
                objects.rb.velocity = new Vector2(0, objects.rb.velocity.y);
            }
            if(findClosest.closestPlayer != null) {
                // Range is measured from sightLine. The aim angle is measured from barrelStart; a
                // player offset of (1, 1) from barrelStart gives 45 degrees.
                Vector3 distance3 = findClosest.closestPlayer.transform.position - sightLine.position;
                float dist = distance3.magnitude;
                Vector3 diff = findClosest.closestPlayer.transform.position - objects.barrelStart.position;
                diff.Normalize();
                float barrelAimZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                Vector3 leftOrRight = findClosest.closestPlayer.transform.position - sightLine.position;
                leftOrRight.Normalize();
                // The `|| shooting` term keeps a started shot aimed even if the player leaves
                // range. bulletLoaded is cleared as soon as the coroutine starts, so only one shot
                // runs at a time.
                if(dist <= findClosest.sightRange || shooting) {
                    Aim(leftOrRight, barrelAimZ, true);
                    if(bulletLoaded) {
                        Shoot();
                    }
                } else {
                    Aim(leftOrRight, barrelAimZ, false);
                }
            } else {
                // With no target, facing follows moveDir and stays as it was while standing still.
                // Aim with aiming false then only resets the head to match that facing.
                if(moveDir > 0) {
                    objects.m_Anim.SetBool("FacingLeft", false);
                } else if(moveDir < 0) {
                    objects.m_Anim.SetBool("FacingLeft", true);
                }
                Aim(new Vector2(0, 0), 0, false);
            }
        } else {
            // A dying enemy is held completely still.
            objects.rb.velocity = new Vector2(0, 0);
        }
        Debug.DrawRay(objects.rGChecker.position, Vector2.down * 2, Color.red);
        Debug.DrawRay(objects.lGChecker.position, Vector2.down * 2, Color.red);

    }
    /// <summary>
    /// Aim first sets facing from the sign of the player direction's x, then sets the head
    /// rotation. While shooting, a right-facing head takes the aim angle directly. A left-facing
    /// head uses Euler(180, 0, -angle): this points the same way as Euler(0, 0, angle) but is
    /// mirrored vertically. When not shooting, the head rests level, at 0 or 180 degrees about y.
    /// </summary>
    private void Aim(Vector3 leftOrRight, float barrelAimZ, bool aiming) {
        // stopAiming is set during the wind-up and the shot, freezing both facing and head
        // rotation.
        if(stopAiming) {
            return;
        }
        if(leftOrRight.x > 0) {
            objects.m_Anim.SetBool("FacingLeft", false);
        }
        if(leftOrRight.x < 0) {
            objects.m_Anim.SetBool("FacingLeft", true);
        }
        if(aiming) {
            if(leftOrRight.x > 0) {
                if(shooting) {
                    objects.head.rotation = Quaternion.Euler(0,0,barrelAimZ);
                } else {
                    objects.head.transform.rotation = Quaternion.Euler(0,0,0);
                }
            }

            if(leftOrRight.x < 0) {
                if(shooting) {
                    objects.head.transform.rotation = Quaternion.Euler(180,0,-barrelAimZ);
                } else {
                    objects.head.transform.rotation = Quaternion.Euler(0,180,0);
                }
            }
        } else {
            // Without a target in range, the head follows the animator's current FacingLeft, and
            // is left alone during a shot.
            if(objects.m_Anim.GetBool("FacingLeft")) {
                if(!shooting) {
                    objects.head.transform.rotation = Quaternion.Euler(0,180,0);
                }
                
            } else {
                if(!shooting) {
                    objects.head.transform.rotation = Quaternion.Euler(0,0,0);
                }
            }        
            
        }
    }

    private void Shoot() {
        StartCoroutine("Shooting");
    }
    /// <summary>
    /// The sequence is: raise the gun (gunUpAnimTime), charge with aim frozen (shootWindTime),
    /// fire, wait 0.4 s, lower the gun (putGunAwayTime), free movement and aiming, then reload
    /// after shootPause. With the defaults, shots start at least 0.5 + 1 + 0.4 + 0.5 + 2 = 4.4 s
    /// apart.
    /// </summary>
    IEnumerator Shooting() {
        RpcSound(0);
        RpcShootAnim(0);
        // bulletLoaded is cleared before any wait, so the next FixedUpdate cannot start a second
        // coroutine.
        bulletLoaded = false;
        shooting = true;
        yield return new WaitForSeconds(gunUpAnimTime);
        RpcEyeBeams(1);
        RpcEyeBeams(0); 
        stopAiming = true;
        yield return new WaitForSeconds(shootWindTime);
        RpcSound(1);
        RpcShot();
        RpcEyeBeams(2);
        RpcEyeBeams(3); 
        yield return new WaitForSeconds(0.4f);
        RpcShootAnim(1);
        yield return new WaitForSeconds(putGunAwayTime);
        // shooting is cleared before the reload pause, so the enemy walks and tracks again during
        // shootPause.
        shooting = false;
        stopAiming = false;
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;

    }
    /// <summary>
    /// Runs on clients: code 0 spawns the gun-ready sound object and code 1 spawns the shot sound
    /// object.
    /// </summary>
    [ClientRpc]
    void RpcSound(int i) {
        if(i == 0) {
            Instantiate(gunRdy);
        }
        if(i == 1) {
            Instantiate(shootSound);
        }
    }
    [ClientRpc]
    void RpcShootAnim(int i) {
        if(i == 0) {
            objects.m_Anim.SetBool("Shoot", true);
        } else {
            objects.m_Anim.SetBool("Shoot", false);
        }
        
    }
    /// <summary>
    /// Each client instantiates its own three beams at barrelEnd: one straight, and two rotated by
    /// +spread and -spread degrees (30 by default).
    /// </summary>
    [ClientRpc]
    void RpcShot() {
                GameObject beam = Instantiate(objects.beamPrefab, objects.barrelEnd.position, objects.barrelEnd.transform.rotation);
                GameObject beam2 = Instantiate(objects.beamPrefab, objects.barrelEnd.position, objects.barrelEnd.transform.rotation);
                GameObject beam3 = Instantiate(objects.beamPrefab, objects.barrelEnd.position, objects.barrelEnd.transform.rotation);
                beam2.transform.Rotate(0f, 0f, spread);
                beam3.transform.Rotate(0f, 0f, -spread);
    }
    /// <summary>
    /// Codes 0 and 1 start the electric lines and the eye circles; codes 2 and 3 stop them. The
    /// coroutine sends 1 and 0 when charging and 2 and 3 when firing.
    /// </summary>
    [ClientRpc]
    void RpcEyeBeams(byte i) {
        if(i == 0) {
            objects.electricLine1.Play();
            objects.electricLine2.Play(); 
            objects.electricLine3.Play(); 
        }
        if(i == 1) {
            objects.eyeCircle1.Play();
            objects.eyeCircle2.Play();
        }
        if(i == 2) {
            objects.electricLine1.Stop();
            objects.electricLine2.Stop(); 
            objects.electricLine3.Stop();
        }
        if(i == 3) {
            objects.eyeCircle1.Stop();
            objects.eyeCircle2.Stop();
        }
        
    }
    /// <summary>
    /// Serializable, so these scene references are assigned in the inspector as one nested field.
    /// </summary>
    [Serializable]
    public class Objects {
        public Enemy enemy;
        public Rigidbody2D rb;
        public Animator m_Anim;
        public Transform m_GroundCheck;
        public Transform rGChecker;
        public Transform lGChecker;
        public ParticleSystem eyeCircle1;
        public ParticleSystem eyeCircle2;
        public ParticleSystem electricLine1;
        public ParticleSystem electricLine2;
        public ParticleSystem electricLine3;
        public GameObject beamPrefab;
        public Transform head;
        public Transform barrelStart;
        public Transform barrelEnd;
    }
}
