/*
 * Runs a rotating multi-beam boss attack on a timeline fixed in Start. Telegraph effects play at
 * once. The beams and their damage colliders then turn on and off at set times while the object
 * spins and follows bulletPoint's x position. It destroys itself at the end, or early if the boss
 * is gone or out of health.
 */
using UnityEngine;

public class BullKingAttack2 : MonoBehaviour
{
    public float rotationSpeed = 0.4f;
    public float laserStartTime = 1;
    private bool laserWaiting = true;
    public float laserDuration = 2;

    [SerializeField]
    private ParticleSystem[] telegraph;
    [SerializeField]
    private ParticleSystem[] laserBeam;
    [SerializeField]
    private BoxCollider2D[] damageColliders;
    [SerializeField]
    private AudioSource laserSound;

    public Transform bulletPoint;

    private float laserStartOn;
    private float laserOffTime;
    private float selfDestructTime;
    private float laserColldierStart;
    private float colliderEndTime;

    private Enemy bossEnemy;

    // Start is called before the first frame update
    void Start()
    {
        foreach (var item in telegraph)
        {
            item.Play();
        }

        // With the defaults, measured from spawn: beams at 1 s, damage at 1.4 s, beams off at 3 s,
        // damage and telegraph off at 3.5 s and destroy at 6.5 s.
        laserStartOn = Time.time + laserStartTime;
        laserColldierStart = laserStartOn + 0.4f;
        laserOffTime = laserStartOn + laserDuration;
        colliderEndTime = laserOffTime + 0.5f;
        selfDestructTime = colliderEndTime + 3;

        bossEnemy = BullKingBossAi.instance.GetComponent<Enemy>();

    }

    void FixedUpdate()
    {
        if (BullKingBossAi.instance == null)
        {
            Destroy(gameObject);
        }
        else if (bossEnemy.curHealth <= 0)
        {
            // Destroy is deferred, so the rotation and timeline below still run for this step.
            Destroy(gameObject);
        }



        // Spins by rotationSpeed degrees around z on every physics step, so the turn rate depends
        // on the fixed timestep.
        transform.Rotate(new Vector3(0, 0, rotationSpeed));
        // Only x follows bulletPoint, and the attack keeps its own height.
        transform.position = new Vector2(bulletPoint.position.x, transform.position.y);

        if (Time.time > laserStartOn)
        {
            // The beams are started only once. The stop and disable stages repeat every step after
            // their time, which has no further effect.
            if (laserWaiting)
            {
                foreach (var item in laserBeam)
                {
                    item.Play();
                }
                laserWaiting = false;
                laserSound.Play();
            }
        }
        if (Time.time > laserColldierStart)
        {
            foreach (var item in damageColliders)
            {
                item.enabled = true;
            }

        }
        if (Time.time > laserOffTime)
        {
            foreach (var item in laserBeam)
            {
                item.Stop();
            }
            laserSound.Stop();
        }
        if (Time.time > colliderEndTime)
        {
            foreach (var item in damageColliders)
            {
                item.enabled = false;
            }
            foreach (var item in telegraph)
            {
                item.Stop();
            }
        }
        if (Time.time > selfDestructTime)
        {
            Destroy(gameObject);
        }
    }
}
