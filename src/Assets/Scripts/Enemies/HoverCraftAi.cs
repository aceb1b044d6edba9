/*
 * Drives a networked flying enemy on the server: it enters from ahead of the AccordionCamera, then
 * stays locked to a fixed x offset from the camera and moves only vertically. FixedUpdate acts as
 * a state machine over the flags prepingLaser, lasering, returningToCenter and spreadShootPrep,
 * and watches the craft's y against the camera. When a y limit is crossed it starts one of the
 * coroutines, which set the next flag and the next vertical speed. Each attack ends back at camera
 * height, and CenterReached then re-arms bulletLoaded so ChooseAttack can pick the next attack.
 */
using System.Collections;
using UnityEngine;
using Mirror;
public class HoverCraftAi : NetworkBehaviour
{
    private AccordionCamera accordionCam;
    public FindClosest findClosest;
    public Enemy enemy;
    public Rigidbody2D rb;
    public Animator m_Anim;

    [SerializeField] private GameObject bodyHitbox;
    [SerializeField] private GameObject headHitbox;

    [Header("Cannons")]
    public int rotationOffset;
    public GameObject BulletPrefab;
    public Transform barrelEnd1;
    public int timeBetweenAttacks = 3;
    private bool bulletLoaded = true;
    [Header("Coordinates")]
    public float spawnDistX = 100;
    public int ySpread = 24;
    public int movingSpeed = 20;
    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;

    private float hoverX;

    private bool hoverXReached;

    private float yMax;
    private float yMin;

    public float yMove;

    private bool prepingLaser;

    private bool lasering;

    private bool spreadShootPrep;

    private bool returningToCenter;

    void Start()
    {
        accordionCam = AccordionCamera.instance;
        // Spawns spawnDistX units ahead of the camera on x, at the camera's height.
        transform.position = new Vector2(accordionCam.transform.position.x + spawnDistX, accordionCam.transform.position.y);
    }

    void FixedUpdate()
    {
        if (!isServer) { return; }
        yMax = accordionCam.transform.position.y + ySpread;
        yMin = accordionCam.transform.position.y - ySpread;
        // x is recomputed from the camera on every server step, so horizontal velocity has no
        // lasting effect and the craft scrolls with the camera.
        transform.position = new Vector2(accordionCam.transform.position.x + spawnDistX, transform.position.y);
        if (!hoverXReached)
        {
            hoverX = accordionCam.transform.position.x + 54.51f;
            // Entrance glide: with spawnDistX 100, the offset shrinks by 0.2 per step and reaches
            // the 54.51 hover offset after about 228 steps. After that spawnDistX stays fixed.
            spawnDistX -= 0.2f;
            if (transform.position.x <= hoverX)
            {
                hoverXReached = true;
            }
        }
        else
        {
            if (!enemy.dying)
            {
                if (bulletLoaded)
                {
                    // ChooseAttack clears bulletLoaded, so only one attack starts per cycle until
                    // CenterReached sets it again.
                    ChooseAttack();
                }
                if (prepingLaser)
                {
                    if (transform.position.y >= yMax)
                    {
                        // StartCoroutine runs Laser synchronously up to its first yield, so
                        // prepingLaser is already false on the next step and this branch does not
                        // start a second coroutine.
                        StartCoroutine(Laser(false));
                    }
                    else if (transform.position.y <= yMin)
                    {
                        StartCoroutine(Laser(true));
                    }
                }
                else if (lasering)
                {
                    // During Laser's 1.5 s pause yMove is 0, so neither edge test fires until the
                    // sweep toward the opposite edge has begun.
                    if (yMove > 0 && transform.position.y >= yMax)
                    {
                        StartCoroutine(LaserOff(false));
                    }
                    else if (yMove < 0 && transform.position.y <= yMin)
                    {
                        StartCoroutine(LaserOff(true));
                    }
                }
                else if (returningToCenter)
                {
                    // The test depends on the sign of yMove, so the craft stops once it crosses
                    // the camera's y coming from either side.
                    if (yMove > 0 && transform.position.y >= accordionCam.transform.position.y)
                    {
                        StartCoroutine(CenterReached());
                    }
                    else if (yMove < 0 && transform.position.y <= accordionCam.transform.position.y)
                    {
                        StartCoroutine(CenterReached());
                    }
                }
                else if (spreadShootPrep)
                {
                    // Tracks the closest player's height at 0.2 units per step; the velocity write
                    // below is skipped in this state so the two do not fight.
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, findClosest.closestPlayer.transform.position.y, transform.position.z), 0.2f);
                }
            }
            else
            {
                yMove = 0;
            }
            if (!spreadShootPrep)
            {
                rb.velocity = new Vector2(rb.velocity.x, yMove);
            }
        }
    }

    private void ChooseAttack()
    {
        bulletLoaded = false;
        // The integer overload excludes the upper bound, giving 0, 1 or 2: the laser is chosen one
        // time in three, spread shooting otherwise.
        int attackNum = Random.Range(0, 3);
        if (attackNum == 0)
        {
            prepingLaser = true;
            yMove = movingSpeed;
        }
        else
        {
            StartCoroutine(Shooting());
        }
    }
    #region RPC
    [ClientRpc]
    private void RpcSound(int i)
    {
        if (i == 1)
        {
            GameObject shootingSound = Instantiate(shootSound);
        }
    }

    [ClientRpc]
    private void RpcShot()
    {
        GameObject g = Instantiate(BulletPrefab, barrelEnd1.position, barrelEnd1.rotation);
    }
    #endregion
    IEnumerator CenterReached()
    {
        returningToCenter = false;
        yMove = 0;
        // The craft rests at camera height for timeBetweenAttacks seconds before the next attack
        // can be chosen.
        yield return new WaitForSeconds(timeBetweenAttacks);
        bulletLoaded = true;
    }
    IEnumerator LaserOff(bool movingUp)
    {
        yMove = 0;
        lasering = false;
        m_Anim.SetBool("LaserOn", false);
        yield return new WaitForSeconds(1.5f);
        if (movingUp)
        {
            yMove = movingSpeed;
        }
        else
        {
            yMove = -movingSpeed;
        }
        // Heads back toward the camera's y, continuing in the direction the laser sweep ended.
        returningToCenter = true;
    }
    IEnumerator Laser(bool movingUp)
    {
        prepingLaser = false;
        yMove = 0;
        m_Anim.SetBool("LaserOn", true);
        lasering = true;
        yield return new WaitForSeconds(1.5f);
        if (movingUp)
        {
            yMove = movingSpeed;
        }
        else
        {
            yMove = -movingSpeed;
        }
    }
    IEnumerator Shooting()
    {
        spreadShootPrep = true;
        // The integer overload yields 1 or 2 seconds of tracking before firing.
        yield return new WaitForSeconds(Random.Range(1, 3));
        m_Anim.SetBool("Shooting", true);
        yield return new WaitForSeconds(4);
        m_Anim.SetBool("Shooting", false);
        spreadShootPrep = false;
        returningToCenter = true;
        // The return direction is picked from which side of the camera's y the craft ended on.
        if (transform.position.y > accordionCam.transform.position.y)
        {
            yMove = -movingSpeed;
        }
        else
        {
            yMove = movingSpeed;
        }
    }
}
