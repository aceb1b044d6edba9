/*
 * Runs a networked hovering enemy that drifts inside a box around its spawn point and shoots at
 * the nearest player. The server, while the enemy is active and the public camera is not panning,
 * bounces it between the box edges at random speeds. It also aims the arm every step through Aim.
 * Once a player is within sightRange and a shot is loaded, the Shooting coroutine runs a fixed
 * timeline of wind-up, fire, arm-down and pause. It uses ClientRpc calls to play sounds, spawn the
 * bullet and toggle the shooting state on clients.
 */
using System.Collections;
using UnityEngine;
using Mirror;
public class HoverboardAlienAi : NetworkBehaviour
{
    public EnemyActivator enemyActivator;
    public Enemy enemy;
    public Rigidbody2D rb;
    public Animator m_Anim;

    public int maxSpeed = 10;
    public int minSpeed = 5;
    [HideInInspector] public int moveDir;
    public int direction;
    public int xSpread = 10;
    public int ySpread = 10;
    private float xMax;
    private float xMin;
    private float yMax;
    private float yMin;

    private float xMove;
    private float yMove;

    [Header("Arm")]
    public int rotationOffset;
    public int shootPause = 2;
    public FindClosest findClosest;
    public GameObject BulletPrefab;
    public Transform barrelStart;
    public Transform barrelEnd;
    public Transform sightLine;

    public Transform lArm;

    public ParticleSystem electricity;
    public ParticleSystem electricCircle;

    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;
    private bool bulletLoaded = true;
    public float restingArmAngle;

    public float shootWindTime = 0.25f;

    public float putGunAwayTime = 1f;
    
    private bool shooting;

    void Start()
    {
        shooting = false;
        direction = -1;
        m_Anim.SetInteger("Direction", -1);
        // The movement box is fixed from the spawn position: xSpread and ySpread units to each
        // side.
        xMax = transform.position.x + xSpread;
        xMin = transform.position.x - xSpread;
        yMax = transform.position.y + ySpread;
        yMin = transform.position.y - ySpread;
        // The +1 is needed because the integer Random.Range excludes its maximum, so each axis
        // starts anywhere from -maxSpeed to maxSpeed, zero included.
        xMove = Random.Range(-maxSpeed,maxSpeed+1);
        yMove = Random.Range(-maxSpeed,maxSpeed+1);
    }
    void FixedUpdate()
    {
        if (PublicCamera.instance != null && PublicCamera.instance.panning) { return; }
        if (!isServer) { return; }
        if (!enemyActivator.active) { return; }
        if (!enemy.dying)
        {
            if (!shooting)
            {
                // Speeds change only when the enemy is outside the box, so inside it the enemy
                // moves in straight lines. With the defaults, going past xMax picks -10 to -5,
                // always heading back inward at least at minSpeed.
                if (transform.position.x > xMax)
                {
                    xMove = Random.Range(-maxSpeed, -minSpeed+1);
                }
                else if (transform.position.x < xMin)
                {
                    xMove = Random.Range(minSpeed, maxSpeed+1);
                }
                if (transform.position.y > yMax)
                {
                    yMove = Random.Range(-maxSpeed, -minSpeed+1);
                }
                else if (transform.position.y < yMin)
                {
                    yMove = Random.Range(minSpeed, maxSpeed+1);
                }
                rb.velocity = new Vector2(xMove, yMove);
            }
            else
            {
                // While shooting, horizontal motion is halted but vertical velocity is kept.
                rb.velocity = new Vector2(0, rb.velocity.y);
            }
            if (findClosest.closestPlayer != null)
            {
                // Range and facing are measured from sightLine, while the arm angle z is measured
                // from barrelStart, so the aim matches the barrel's pivot.
                Vector3 diffRange = (findClosest.closestPlayer.transform.position) - sightLine.position;
                float curDist = diffRange.magnitude;
                Vector3 diferencia = (findClosest.closestPlayer.transform.position) - barrelStart.position;
                diferencia.Normalize();
                float z = Mathf.Atan2(diferencia.y, diferencia.x) * Mathf.Rad2Deg;
                Vector3 diferencia2 = (findClosest.closestPlayer.transform.position) - sightLine.position;
                diferencia2.Normalize();
                // The "|| shooting" keeps the arm tracking through the whole shot even if the
                // player leaves range mid-sequence.
                if (curDist <= findClosest.sightRange || shooting)
                {
                    Aim(diferencia2, z, true);
                    if (bulletLoaded)
                    {
                        Shoot();
                        return;
                    }
                }
                else
                {
                    Aim(diferencia2, z, false);
                    return;
                }
            }
            else
            {
                if (moveDir > 0)
                {
                    m_Anim.SetInteger("Direction", 1);
                }
                else if (moveDir < 0)
                {
                    m_Anim.SetInteger("Direction", -1);
                }
                // A zero vector passes neither sign test in Aim, so the Direction set from moveDir
                // above stays and the arm goes to its resting angle.
                Aim(new Vector2(0, 0), 0, false);
                return;
            }
        }
        else
        {
            rb.velocity = new Vector2(0, 0);
        }
    }
    
    /// <summary>
    /// Sets the animator's Direction from the sign of leftOrRight.x and rotates the arm. When
    /// aiming and shooting, the arm points at barrelAimZ plus rotationOffset. When aiming but not
    /// shooting, or not aiming at all, it rests at restingArmAngle for the current facing.
    /// </summary>
    private void Aim(Vector3 leftOrRight, float barrelAimZ, bool aiming)
    {
        if (leftOrRight.x > 0)
        {
            m_Anim.SetInteger("Direction", 1);
        }
        if (leftOrRight.x < 0)
        {
            m_Anim.SetInteger("Direction", -1);
        }
        if (aiming)
        {
            if (leftOrRight.x > 0)
            {
                if (shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 0, barrelAimZ + rotationOffset);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 0, restingArmAngle);
                }
            }
            if (leftOrRight.x < 0)
            {
                if (shooting)
                {
                    // When facing left, the arm is mirrored by a 180 rotation about x with the
                    // angle negated. Resting poses mirror with 180 about y instead.
                    lArm.transform.rotation = Quaternion.Euler(180, 0, -barrelAimZ + rotationOffset);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 180, -restingArmAngle);
                }
            }
        }
        else if (m_Anim.GetInteger("Direction") == 1)
        {
            if (!shooting)
            {
                lArm.transform.rotation = Quaternion.Euler(0, 0, restingArmAngle);
            }
        }
        else if (m_Anim.GetInteger("Direction") == -1)
        {
            if (!shooting)
            {
                lArm.transform.rotation = Quaternion.Euler(0, 180, -restingArmAngle);
            }
        }
    }
    #region RPC
    [ClientRpc]
    private void RpcSound(int i)
    {
        if (i == 0)
        {
            GameObject gunReadySound = Instantiate(gunRdy);
        }
        if (i == 1)
        {
            GameObject shootingSound = Instantiate(shootSound);
        }
    }

    [ClientRpc]
    private void RpcShot()
    {
        GameObject g = Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);
        m_Anim.SetTrigger("Shoot");
    }

    [ClientRpc]
    private void RpcShootingTrigger(bool shootingStatus)
    {
        if (shootingStatus)
        {
            shooting = true;
            m_Anim.SetBool("ArmUp", true);
        }
        else 
        {
            shooting = false;
            m_Anim.SetBool("ArmUp", false);
        }
    }
    #endregion
    private void Shoot()
    {
        // Starts the coroutine by name.
        StartCoroutine("Shooting");
    }

    /// <summary>
    /// Timeline with the defaults: ready sound and charge particles, then 0.25 s wind-up, then
    /// fire, then 1 s before the arm lowers, then a 2 s pause. The next shot is possible 3.25 s
    /// after the start. bulletLoaded is cleared first, so FixedUpdate does not start a second run
    /// meanwhile.
    /// </summary>
    IEnumerator Shooting()
    {
        RpcSound(0);
        bulletLoaded = false;
        electricity.Play();
        electricCircle.Play();
        RpcShootingTrigger(true);
        yield return new WaitForSeconds(shootWindTime);
        RpcSound(1);
        electricity.Stop();
        electricCircle.Stop();
        RpcShot();
        yield return new WaitForSeconds(putGunAwayTime);
        RpcShootingTrigger(false);
        yield return new WaitForSeconds(shootPause);
        bulletLoaded = true;
    }
}
