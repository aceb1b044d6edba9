/*
 * Runs a one-shot boss laser attack on a fixed timeline fixed in Start. First the water and
 * telegraph effects, then the beam and its damage collider, then a staged shutdown and
 * self-destruct. FixedUpdate compares the current time to each mark. The object is removed early
 * if the boss is gone or out of health.
 */
using UnityEngine;

public class BullKingAttack1 : MonoBehaviour
{
    public float laserStartTime = 2;
    private bool laserWaiting = true;
    public float laserDuration = 2;
    public float waterEnd = 1;

    [SerializeField]
    private ParticleSystem water;
    [SerializeField]
    private ParticleSystem laserBeam;
    [SerializeField]
    private BoxCollider2D damageCollider;
    [SerializeField]
    private ParticleSystem telegraphBeam;
    [SerializeField]
    private AudioSource laserSound;
    [SerializeField]
    private AudioSource bubbleSound;

    private float laserStartOn;
    private float laserOffTime;
    private float waterOffTime;
    private float selfDestructTime;
    private float laserColldierStart;
    private float colliderEndTime;

    private Enemy bossEnemy;

    // Start is called before the first frame update
    void Start()
    {
        water.Play();
        telegraphBeam.Play();

        // With the defaults, measured from spawn: beam at 2 s, damage at 2.4 s, beam off at 4 s,
        // damage off at 4.75 s, water off at 5 s and destroy at 8 s.
        laserStartOn = Time.time + laserStartTime;
        laserColldierStart = laserStartOn + 0.4f;
        laserOffTime = laserStartOn + laserDuration;
        colliderEndTime = laserOffTime + 0.75f;
        waterOffTime = laserOffTime + waterEnd;
        selfDestructTime = waterOffTime + 3;

        bossEnemy = BullKingBossAi.instance.GetComponent<Enemy>();
    }

    void FixedUpdate()
    {
        if (BullKingBossAi.instance == null)
        {
            // Destroy is deferred, so the timeline checks below still run for this step.
            Destroy(gameObject);
        }
        else if (bossEnemy.curHealth <= 0)
        {
            Destroy(gameObject);
        }


        if (Time.time > laserStartOn)
        {
            // laserWaiting makes the beam and its sound start only once. The later stages repeat
            // harmlessly every step once their time has passed.
            if (laserWaiting)
            {
                laserBeam.Play();
                laserSound.Play();
                laserWaiting = false;
            }
        }
        if (Time.time > laserColldierStart)
        {
            damageCollider.enabled = true;
            telegraphBeam.Stop();
        }
        if (Time.time > laserOffTime)
        {
            laserBeam.Stop();
            laserSound.Stop();
        }
        if (Time.time > colliderEndTime)
        {
            damageCollider.enabled = false;
        }
        if (Time.time > waterOffTime)
        {
            water.Stop();
            bubbleSound.Stop();
        }
        if (Time.time > selfDestructTime)
        {
            Destroy(gameObject);
        }
    }
}
