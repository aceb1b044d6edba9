/*
 * Drives a flying enemy that drifts inside a box around its spawn point and attacks the nearest
 * player in sight. Movement, target checks and attack timing run only on the server in
 * FixedUpdate. The server reaches clients either through ClientRpc calls, for sounds and local
 * bomb copies, or through NetworkServer.Spawn, for thrown guns. Each attack goes through Shooting,
 * which clears bulletLoaded, waits the wind-up, calls Attack and reloads after shootPause, so a
 * new attack can't begin until the last one has reloaded.
 */
using Mirror;
using System.Collections;
using UnityEngine;

public class AlienAstronautAi : NetworkBehaviour
{
    [SerializeField]
    public Objects objects;
    public EnemyActivator enemyActivator;
    AccordionCamera accordionCam;

    [HideInInspector] public int direction;

    /// <summary>
    /// Speeds go through the int overload of Random.Range, whose upper bound is exclusive; hence
    /// the +1 on every upper bound below.
    /// </summary>
    [SerializeField] public int maxSpeed = 10;
    [SerializeField] public int minSpeed = 5;

    /// <summary>
    /// Half-width and half-height of the movement box, centred on the position at Start.
    /// </summary>
    [SerializeField] public int xSpread = 10;
    [SerializeField] public int ySpread = 10;

    float xMax;
    float xMin;
    float yMax;
    float yMin;

    float xMove;
    float yMove;

    [Header("Arm")]
    public FindClosest findClosest;
    public GameObject BulletPrefab;
    public GameObject AstronautGun;
    public Transform barrelEnd;
    public Transform lArm;
    public Transform sightLine;

    [Header("Sounds")]
    public GameObject shootSound;
    public GameObject gunRdy;

    public int shootPause = 2;
    public float shootWindTime = 0.25f;
    public float putGunAwayTime = 1f;
    bool bulletLoaded;

    /// <summary>
    /// Used both as an absolute y range for bombs aimed in Shooting and as offsets around the
    /// camera's y for the clamp in ThrowGun.
    /// </summary>
    public int maxBombHeight = 55;
    public int minBombHeight = 10;

    void Start()
    {
        accordionCam = AccordionCamera.instance;
        direction = -1;

        // Runs on every instance, but bulletLoaded is only read on the server, in FixedUpdate.
        StartCoroutine("JustSpawned");

        if (!isServer)
        {
            return;
        }
        // Only the server needs bounds and speeds, since only it sets the velocity.
        xMax = transform.position.x + xSpread;
        xMin = transform.position.x - xSpread;
        yMax = transform.position.y + ySpread;
        yMin = transform.position.y - ySpread;

        // Gives -maxSpeed to maxSpeed inclusive; a 0 keeps that axis still, because a new speed is
        // only picked once a bound is crossed.
        xMove = Random.Range(-maxSpeed, maxSpeed + 1);
        yMove = Random.Range(-maxSpeed, maxSpeed + 1);
    }

    void FixedUpdate()
    {
        if (!isServer)
        {
            return;
        }

        if (!enemyActivator.active)
        {
            return;
        }

        if (!objects.enemy.dying)
        {
            if (findClosest.closestPlayer != null)
            {
                Vector3 distance = findClosest.closestPlayer.transform.position - sightLine.position;
                float actualRadius = distance.magnitude;

                Vector3 leftOrRight = findClosest.closestPlayer.transform.position - sightLine.position;
                leftOrRight.Normalize();

                // Shooting clears bulletLoaded before its first yield, so later ticks don't start
                // a second coroutine.
                if (actualRadius <= findClosest.sightRange && bulletLoaded)
                {
                    Shoot();
                }

                Aim(leftOrRight);
            }
            else
            {
                // A zero vector matches neither branch of Aim, so the facing stays as it was.
                Aim(new Vector2(0f, 0f));
            }

            // Past a bound, a speed of the opposite sign is picked: with 5 and 10,
            // Random.Range(-10, -4) gives -10 to -5. Inside the box the speed is kept.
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

            objects.rb.velocity = new Vector2(xMove, yMove);
        }
        else
        {
            objects.rb.velocity = new Vector2(0f, 0f);
        }
    }

    void Shoot()
    {
        StartCoroutine("Shooting");
    }

    [ClientRpc]
    void RpcSound(int i)
    {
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

    void Attack(Vector2 throwSpot)
    {
        // Returns 0 or 1, an even pick between three thrown guns and one bomb.
        int choose = Random.Range(0, 2);

        if (choose == 0)
        {
            if (isServer)
            {
                ThrowGun();
            }
        }
        else
        {
            RpcShot(throwSpot);
        }
    }

    void ThrowGun()
    {
        // Each gun aims 0 to 14 units ahead in x and -14 to 14 in y, clamped around the camera;
        // with defaults and the camera at y 0, a y of -14 becomes -10.
        for (int i = 0; i < 3; i++)
        {
            // Creates the bullet locally
            GameObject bullet = Instantiate(AstronautGun, barrelEnd.position, barrelEnd.transform.rotation);

            // Random spots to throw, kept within the bomb height range around the camera
            float throwSpotX = transform.position.x + Random.Range(0, 15);
            float throwSpotY = transform.position.y + Random.Range(-14, 15);
            throwSpotY = Mathf.Clamp(throwSpotY, accordionCam.transform.position.y - minBombHeight, accordionCam.transform.position.y + maxBombHeight);

            // Set before NetworkServer.Spawn so it is in place when the object spawns.
            bullet.GetComponent<AstronautGun>().destination = new Vector2(throwSpotX, throwSpotY);

            NetworkServer.Spawn(bullet);
        }

        objects.m_Anim.SetTrigger("Shoot");
    }

    [ClientRpc]
    void RpcShot(Vector2 throwSpot)
    {
        // Creates the bullet locally
        GameObject bullet = Instantiate(BulletPrefab, barrelEnd.position, barrelEnd.transform.rotation);

        bullet.GetComponent<AstronautBomb>().destination = throwSpot;

        objects.m_Anim.SetTrigger("Shoot");
    }

    IEnumerator Shooting()
    {
        // Sets the throw
        Vector2 spotToThrow = new Vector2(findClosest.closestPlayer.transform.position.x, Random.Range(minBombHeight, maxBombHeight + 1));

        RpcSound(0);

        bulletLoaded = false;

        yield return new WaitForSeconds(shootWindTime);

        RpcSound(1);

        Attack(spotToThrow);

        yield return new WaitForSeconds(shootPause);

        bulletLoaded = true;
    }

    /// <summary>
    /// Delays the first shot by shootPause after spawning.
    /// </summary>
    IEnumerator JustSpawned()
    {
        yield return new WaitForSeconds(shootPause);

        bulletLoaded = true;
    }

    void Aim(Vector3 leftOrRight)
    {
        // An x of exactly 0 leaves FacingLeft unchanged.
        if (leftOrRight.x > 0)
        {
            objects.m_Anim.SetBool("FacingLeft", false);
        }

        if (leftOrRight.x < 0)
        {
            objects.m_Anim.SetBool("FacingLeft", true);
        }
    }

    [System.Serializable]
    public class Objects
    {
        public Enemy enemy;
        public Rigidbody2D rb;
        public Animator m_Anim;
    }
}
