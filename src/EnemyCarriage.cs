/*
 * Drives a moving enemy carriage: FixedUpdate pushes its rigidbody sideways at direction times
 * moveSpeed and, while the player is in the arena, keeps spawning brawler and ranger prefabs on
 * timers. DamageEnemy lowers the clamped health and updates the optional status bar. When health
 * reaches zero it spawns death particles, grants Qi and hands the carriage to the GameMaster for
 * removal. Start runs Init before the status bar is first set, so the bar starts at the initial
 * health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCarriage : MonoBehaviour
{
    private PlayerStats playerStats;

    [Header("AI")]
    public Rigidbody2D rbCarriage;
    public Animator m_Anim;
    public Animator engine_Anim;
    private GameMaster gameMaster;
    [HideInInspector] public bool playerInArena;

    [Header("Stats")]
    public int maxHealth = 100;
    public int startPctHealth = 100;
    /// <summary>
    /// The setter clamps every assignment, so overkill damage leaves health at 0 and no value can
    /// exceed maxHealth.
    /// </summary>
    public int curHealth { get { return _curHealth; } set { _curHealth = Mathf.Clamp(value, 0, maxHealth); } }
    private int _curHealth;
    public int moveSpeed = 10;
    private AudioManager audioManager;
    public Transform deathParticles;
    public string deathSoundName = "Explosion";
    public bool selfDestructOnHit;

    [Header("Spawn")]
    public Transform spawnPointBrawler;
    public Transform brawlerPrefab;
    public Transform rangerPrefab;
    public int spawnBrawlerTimer = 10;
    public int spawnRangerTimer = 10;
    bool brawlerCanSpawn = true;
    bool rangerCanSpawn = true;
    public bool spawnBrawler;
    public bool spawnRanger;

    public int moneyDrop = 10;
    public int qiDrop = 1;

    [Header("Optional: ")]
    [SerializeField] StatusIndicator statusIndicator;

    [HideInInspector] public int direction = 1;

    public void Init()
    {
        // Integer math multiplies first: maxHealth 100 and startPctHealth 75 give 100*75/100 = 75,
        // and small percentages are not truncated to zero before scaling.
        curHealth = maxHealth * startPctHealth / 100;
    }

    // Use this for initialization
    void Start()
    {
        gameMaster = GameObject.FindGameObjectWithTag("_GM").GetComponent<GameMaster>();
        Init();

        playerStats = GameObject.Find("_GM").GetComponent<PlayerStats>();

        if (statusIndicator != null)
        {
            statusIndicator.SetHealth(curHealth, maxHealth);
        }

        if (deathParticles == null)
        {
            Debug.LogError("No death particles referenced");
        }
    }
    public void DamageEnemy(int damage)
    {
        engine_Anim.SetTrigger("Damaged");

        curHealth -= damage;
        // Because health is clamped at 0, this fires whenever damage meets or passes the remaining
        // health; the status bar below is still updated afterwards.
        if (curHealth <= 0)
        {
            Instantiate(deathParticles, transform.position, Quaternion.identity);
            playerStats.increaseQi(qiDrop, "Carriage Kill");
            gameMaster._KILLEnemyCarriage(this);
        }
        if (statusIndicator != null)
        {
            statusIndicator.SetHealth(curHealth, maxHealth);
        }
    }

    private void FixedUpdate()
    {
        rbCarriage.velocity = new Vector2(direction * moveSpeed, rbCarriage.velocity.y);

        // Each flag is cleared as soon as its coroutine starts, so only one timer per enemy type
        // runs at a time rather than one per physics step.
        if (spawnBrawler && playerInArena && brawlerCanSpawn)
        {
            StartCoroutine("BrawlerTimer");
        }
        if (spawnRanger && playerInArena && rangerCanSpawn)
        {
            StartCoroutine("RangerTimer");
        }
    }

    IEnumerator BrawlerTimer()
    {
        brawlerCanSpawn = false;
        yield return new WaitForSeconds(spawnBrawlerTimer);
        Instantiate(brawlerPrefab, spawnPointBrawler.position, spawnPointBrawler.rotation);
        brawlerCanSpawn = true;
    }
    
    IEnumerator RangerTimer()
    {
        rangerCanSpawn = false;
        yield return new WaitForSeconds(spawnRangerTimer);
        // Rangers appear at the brawler spawn point.
        Instantiate(rangerPrefab, spawnPointBrawler.position, spawnPointBrawler.rotation);
        rangerCanSpawn = true;
    }
}
