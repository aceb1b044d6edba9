/*
 * Drives a hovering enemy that drifts inside a box around its spawn point and fires a charged shot
 * at the nearest player in range. FixedUpdate acts only on the server, and only while the camera
 * isn't panning and the activator is on; it moves the body, turns the arm through Aim and starts
 * Shooting when bulletLoaded is set. Shooting uses ClientRpc calls to play sounds, raise and lower
 * the arm and create the projectile on each client. While the shooting flag is set, x drift stops
 * and aiming continues regardless of range.
 */
using Mirror;
using System.Collections;
using UnityEngine;

public class AlienConvertibleAi : NetworkBehaviour
{
    public EnemyActivator enemyActivator;

    public Enemy enemy;
    public Rigidbody2D rb;
    public Animator m_Anim;

    public int direction;

    [SerializeField] public int maxSpeed = 10;
    [SerializeField] public int minSpeed = 5;

    [SerializeField] public int xSpread = 10;
    [SerializeField] public int ySpread = 10;

    float xMax;
    float xMin;
    float yMax;
    float yMin;

    float xMove;
    float yMove;

    [Header("Arm")]
    public int rotationOffset;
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

    public int shootPause = 2;
    /// <summary>
    /// Starts true, so the first shot needs no spawn delay.
    /// </summary>
    bool bulletLoaded = true;
    /// <summary>
    /// Arm z-rotation in degrees while the arm is down; mirrored when facing left.
    /// </summary>
    public float restingArmAngle;

    public float shootWindTime = 0.25f;
    public float putGunAwayTime = 1f;

    private bool shooting = false;

    void Start()
    {
        shooting = false;

        direction = -1;
        m_Anim.SetInteger("Direction", -1);

        // Runs on every instance, though only the server's bounds are used.
        xMax = transform.position.x + xSpread;
        xMin = transform.position.x - xSpread;
        yMax = transform.position.y + ySpread;
        yMin = transform.position.y - ySpread;

        // Can be 0, leaving that axis still until a bound is crossed.
        xMove = Random.Range(-maxSpeed, maxSpeed + 1);
        yMove = Random.Range(-maxSpeed, maxSpeed + 1);
    }

    void FixedUpdate()
    {
        // Checked before isServer so nothing moves or fires during a pan; the velocity is left as
        // last set.
        if (PublicCamera.instance != null && PublicCamera.instance.panning)
        {
            return;
        }

        if (!isServer)
        {
            return;
        }

        if (!enemyActivator.active)
        {
            return;
        }

        if (!enemy.dying)
        {
            if (!shooting)
            {
                // Turn back past a bound: with 5 and 10, Random.Range(5, 11) picks 5 to 10 and
                // Random.Range(-10, -4) picks -10 to -5.
                if (transform.position.x > xMax)
                {
                    xMove = Random.Range(-maxSpeed, -minSpeed + 1);
                }
                else if (transform.position.x < xMin)
                {
                    xMove = Random.Range(minSpeed, maxSpeed + 1);
                }

                if (transform.position.y > yMax)
                {
                    yMove = Random.Range(-maxSpeed, -minSpeed + 1);
                }
                else if (transform.position.y < yMin)
                {
                    yMove = Random.Range(minSpeed, maxSpeed + 1);
                }

                rb.velocity = new Vector2(xMove, yMove);
            }
            else
            {
                // While the arm is up, x motion stops but y velocity is kept.
                rb.velocity = new Vector2(0f, rb.velocity.y);
            }

            if (findClosest.closestPlayer != null)
            {
                Vector3 distance = (findClosest.closestPlayer.transform.position) - sightLine.position;
                float actualRadius = distance.magnitude;

                Vector3 pointToLook = (findClosest.closestPlayer.transform.position) - barrelStart.position;
                pointToLook.Normalize();

                // Barrel-to-player angle in degrees: a player straight up gives 90, one up and to
                // the left at 45 degrees gives 135.
                float barrelAimZ = Mathf.Atan2(pointToLook.y, pointToLook.x) * Mathf.Rad2Deg;

                Vector3 leftOrRight = findClosest.closestPlayer.transform.position - sightLine.position;
                leftOrRight.Normalize();

                // Once shooting, the enemy keeps tracking a player who leaves sightRange until
                // RpcShootingTrigger(false).
                if (actualRadius <= findClosest.sightRange || shooting)
                {
                    Aim(leftOrRight, barrelAimZ, true);

                    // Shooting clears bulletLoaded before its first yield, so ticks within the
                    // same cycle don't start another coroutine.
                    if (bulletLoaded)
                    {
                        Shoot();
                    }
                }
                else
                {
                    Aim(leftOrRight, barrelAimZ, false);
                }
            }
        }
        else
        {
            rb.velocity = new Vector2(0f, 0f);
        }
    }

    void Aim(Vector3 leftOrRight, float barrelAimZ, bool aiming)
    {
        if (leftOrRight.x > 0)
        {
            m_Anim.SetInteger("Direction", 1);
        }

        if (leftOrRight.x < 0)
        {
            m_Anim.SetInteger("Direction", -1);
        }

        // Raised arm points at barrelAimZ + rotationOffset; facing left, the 180 x-rotation flips
        // the arm and the angle is negated, so 135 degrees becomes -135 + rotationOffset.
        // Otherwise restingArmAngle, mirrored by a 180 y-rotation.
        if (aiming)
        {
            if (leftOrRight.x > 0)
            {
                if (shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0f, 0f, barrelAimZ + rotationOffset);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(0f, 0f, restingArmAngle);
                }
            }

            if (leftOrRight.x < 0)
            {
                if (shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(180, 0f, -barrelAimZ + rotationOffset);
                }
                else
                {
                    lArm.transform.rotation = Quaternion.Euler(0f, 180f, -restingArmAngle);
                }
            }
        }
        else
        {
            // Out of range, the resting pose follows the animator's current Direction and leaves a
            // raised arm alone.
            if (m_Anim.GetInteger("Direction") == 1)
            {
                if (!shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0f, 0f, restingArmAngle);
                }
            }
            if (m_Anim.GetInteger("Direction") == -1)
            {
                if (!shooting)
                {
                    lArm.transform.rotation = Quaternion.Euler(0, 180f, -restingArmAngle);
                }
            }
        }
    }

    void Shoot()
    {
        StartCoroutine("Shooting");
    }

    [ClientRpc]
    void RpcSound(int i)
    {
        // 0 is the ready sound, 1 the shot sound; any other value does nothing.
        switch (i)
        {
            case 0:
                Instantiate(gunRdy);
                break;
            case 1:
                Instantiate(shootSound);
                break;
        }
    }

    [ClientRpc]
    void RpcShot()
    {
        // Creates the bullet locally
        Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);

        m_Anim.SetTrigger("Shoot");
    }

    [ClientRpc]
    void RpcShootingTrigger(bool shootingStatus)
    {
        // Keeps shooting and the ArmUp animator flag in step, so arm pose and the movement freeze
        // agree.
        if (shootingStatus == true)
        {
            shooting = true;
            m_Anim.SetBool("ArmUp", true);
        }

        if (shootingStatus == false)
        {
            shooting = false;
            m_Anim.SetBool("ArmUp", false);
        }
    }

    /// <summary>
    /// With defaults one attack takes 0.25 s wind-up, 1 s until the arm drops and 2 s until reload,
    /// 3.25 s in all.
    /// </summary>
    IEnumerator Shooting()
    {
        RpcSound(0);

        bulletLoaded = false;

        // The particles are played directly on the instance running the coroutine, not through an
        // RPC.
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
