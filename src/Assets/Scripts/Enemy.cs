/*
 * Keeps an enemy's health. DmgEnemy lowers it and shows the status bar (the HUD's BossHp bar for a
 * boss) for two seconds per hit. At zero it freezes the body and marks it dying, after which fixed
 * steps hand it to GameMaster.KILLEnemy once deathTime has passed. Awake needs a Graphic child
 * holding Body Hitbox and Head Hitbox, and Start needs a status indicator.
 */
using UnityEngine;
using Mirror;

public class Enemy : NetworkBehaviour
{
    public EnemyStats stats = new EnemyStats();

    public string deathSoundName = "Money";

    [System.Serializable]
    public class EnemyStats
    {
        public int maxHealth = 100;
        public int startPctHealth = 100;

    }


    private Transform bossHpObject;

    [HideInInspector]
    public int curHealth;

    public Transform deathParticles;

    [Header("Screen Shake")]
    public int shakeSize = 1;

    [Header("Optional: ")]
    public string qiGainName = "Enemy Kill";
    private float deathTime = 0.2F;

    public int moneyDrop = 10;
    public int qiDrop = 1;
    public bool selfDestructOnHit;
    public bool boss;
    public bool canSwim;
    // A shelled enemy (the bubble alien) loses its shell to the first hit instead of health
    public bool shell;

    [SerializeField]
    private StatusIndicator statusIndicator;
    [HideInInspector]
    public bool dying;
    [HideInInspector]
    public bool firstShot = true;
    private float timeToDie;
    [HideInInspector]
    public int consecuitveShots = 0;
    private Rigidbody2D rb;

    private GameObject bodyHitbox;
    private GameObject headHitbox;
    private float statusIndcTime = 2f;
    private float statusOffTime;
    void Awake()
    {
        curHealth = stats.maxHealth;
        Transform graphic = transform.Find("Graphic");
        rb = GetComponent<Rigidbody2D>();
        bodyHitbox = graphic.transform.Find("Body Hitbox").gameObject;
        headHitbox = graphic.transform.Find("Head Hitbox").gameObject;

    }

    void Start()
    {
        if (deathParticles == null)
        {
            Debug.LogError("No death particles referenced");
        }
        if (boss)
        {
            bossHpObject = GameObject.Find("UIOverlay").transform.Find("BossHp");
            statusIndicator = bossHpObject.GetComponent<StatusIndicator>();
        }
        statusIndicator.SetHealth(curHealth, stats.maxHealth);
    }
    void FixedUpdate()
    {
        // Checked in fixed steps, so with deathTime 0.2 a kill at 3.00 reaches KillThis at the
        // first fixed step from 3.20 on.
        if(dying && Time.time >= timeToDie)
        {
            KillThis();
        }
        // With statusOffTime at 0, the bar hides from the first fixed step until a hit, and dying
        // hides it at once.
        if(Time.time > statusOffTime || dying)
        {
            statusIndicator.gameObject.SetActive(false);
        }
    }

    void KillThis()
    {
        GameMaster.KILLEnemy(this, qiGainName, shakeSize);
    }

    public void DmgEnemy(int damage)
    {
        // Hits after the killing blow change nothing.
        if (!dying)
        {
            if (shell)
            {
                // The shell soaks the whole first hit, whatever its size: no health is lost, no
                // bar is shown and no shot is counted.
                shell = false;
                return;
            }
            curHealth -= damage;
            consecuitveShots++;
            if (statusIndicator != null)
            {
                
                // A hit at 5.0 keeps the bar up until 7.0, and each later hit pushes that out.
                statusOffTime = Time.time + statusIndcTime;
                statusIndicator.gameObject.SetActive(true);
                statusIndicator.SetHealth(curHealth, stats.maxHealth);
            }
            if (curHealth <= 0)
            {
                if (boss)
                {
                    bossHpObject.gameObject.SetActive(false);
                }
                statusIndicator.gameObject.SetActive(false);
                // Static keeps the body from moving during its death delay.
                rb.bodyType = RigidbodyType2D.Static;
                timeToDie = Time.time + deathTime;
                dying = true;
            }
        }
    }
}
