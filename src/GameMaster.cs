/*
 * Acts as the scene's game controller, reachable through the static gm. Awake claims that slot,
 * wires the overlay UI and picks a random time of day. Update removes destroyed players from
 * allPlayerStats and toggles the pause menu on Escape or a fresh Start press. FixedUpdate destroys
 * the controller in the menu and multiplayer room scenes, and otherwise ends the game once every
 * listed player is dead. Kill methods play sounds, spawn death effects and hand out Qi and
 * rewards, while the respawn and heal methods send players back through PlayerSetup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMaster : MonoBehaviour
{
    public int level = 1;
    public int numTimesOfDay = 3;
    public int qiPerZone = 12;
    public bool spawnEnemies = true;
    public string noonSong = "WildWestChineseSong";
    public string dawnSong = "NightTime";
    public string nightSong = "NightTime";

    public static GameMaster gm;
    [HideInInspector] public Transform uiMenu;
    public PlayerStats playerStats;
    public List<PlayerStats> allPlayerStats = new List<PlayerStats>();
    Animator UIAnim;
    [HideInInspector] public int timeOfDay;

    [Header("Prefabs")]
    public GameObject deathPrefab;
    InputManager inputManager;
    Text enemyKillText;

    public int spawnDelay = 2;
    public string respawnCountdownSoundName = "RespawnCountdown";
    public string spawnSoundName = "Spawn";
    bool startJustPressed, startPressed;
    public Transform playerPrefab;
    public Transform spawnPoint;
    public Transform spawnPrefab;
    public int spawnAnimationLength = 3;
    public string gameOverSoundName = "GameOver";
    [SerializeField] GameObject gameOverUI;
    public bool enemyCounterOn;
    public bool killerCanyon;
    public bool area49;
    private AudioManager audioManager;

    void Awake()
    {
        // A newer instance wins: the existing controller's object is destroyed and gm is
        // repointed, so gm refers to the most recently awakened controller.
        if (gm == null)
        {
            gm = this;
        }
        else
        {
            if (gm != this)
            {
                Destroy(gm.gameObject);
                Debug.Log("GM Destroyed");
                gm = this;
            }
        }

        Transform uiOverlay = GameObject.Find("UIOverlay").transform;
        uiMenu = uiOverlay.Find("Menu");
        UIAnim = uiOverlay.GetComponent<Animator>();
        enemyKillText = uiOverlay.Find("EnemyKill").GetComponent<Text>();
        if (enemyCounterOn && uiOverlay.Find("EnemiesLeft").gameObject != null)
        {
            uiOverlay.Find("EnemiesLeft").gameObject.SetActive(true);
        }
        else
        {
            uiOverlay.Find("EnemiesLeft").gameObject.SetActive(false);
        }

        // Sets a random time of day
        timeOfDay = Random.Range(0, numTimesOfDay);
    }

    private void Start()
    {
        inputManager = InputManager.instance;

        if (InputManager.instance == null)
        {
            Debug.LogError("No input manager in scene");
        }
        audioManager = AudioManager.instance;

        if (AudioManager.instance == null)
        {
            Debug.LogError("No audio manager in scene");
        }
    }

    void Update()
    {
        // Remove 'dead' players from roster if they hit enter during R
        for (int i = allPlayerStats.Count - 1; i >= 0; i--)
        {
            // Iterating backwards keeps indices valid while removing; destroyed PlayerStats
            // compare equal to null under Unity's overloaded ==.
            if(allPlayerStats[i] == null)
            {
                allPlayerStats.RemoveAt(i);
            }
        }

        // Check if start pressed
        if (!startPressed)
        {
            // startJustPressed is an edge flag. It is set only on the frame Start goes from
            // released to held and is cleared at the end of every Update, so holding Start toggles
            // the menu once.
            if (GamePad.GetButton(CButton.Start))
            {
                startJustPressed = true;
                startPressed = true;
            }
        }
        else if (!GamePad.GetButton(CButton.Start))
        {
            startPressed = false;
        }
        
        // Escape takes priority; if both inputs arrive in the same frame, the menu toggles once,
        // not twice.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscMenu();
        }
        else if (startJustPressed)
        {
            EscMenu();
        }
        startJustPressed = false;
    }

    private void FixedUpdate()
    {
        // Keeps the controller and its sounds out of the multiplayer room and main menu scenes.
        if (SceneManager.GetActiveScene().name == "MultiplayerRoom" || SceneManager.GetActiveScene().name == "MainMenu")
        {
            if(AudioManager.instance != null)
            {
                AudioManager.instance.StopAllSounds();
            }
            Destroy(gameObject);
        }

        CheckLife();
    }

    void CheckLife()
    {
        bool anyPlayersAlive = false;

        // One living player is enough to stop the scan.
        for (int i = 0; i < allPlayerStats.Count; i++)
        {
            if (allPlayerStats[i].alive)
            {
                anyPlayersAlive = true;
                break;
            }
            else
            {
                continue;
            }
        }

        // An empty roster never ends the game; EndGame only shows the game-over UI, so it is
        // called again on every step while all players stay dead.
        if (allPlayerStats.Count > 0 && anyPlayersAlive == false)
        {
            gm.EndGame();
        }
    }
    public void EscMenu()
    {
        if (inputManager != null)
        {
            inputManager.CursorOn();
        }

        // Toggles the menu; when opening, it resets to the top-level escape page with every
        // sub-page hidden.
        if (uiMenu.gameObject.activeSelf)
        {
            audioManager.PlaySound("MenuButtonPress");
            uiMenu.gameObject.SetActive(false);
        }
        else
        {
            audioManager.PlaySound("MenuButtonPress");
            uiMenu.gameObject.SetActive(true);
            uiMenu.transform.Find("EscMenu").gameObject.SetActive(true);
            uiMenu.transform.Find("SettingsMenu").gameObject.SetActive(false);
            uiMenu.transform.Find("Controls").gameObject.SetActive(false);
            uiMenu.transform.Find("Display").gameObject.SetActive(false);
            uiMenu.transform.Find("Audio").gameObject.SetActive(false);
        }
    }

    public void EndGame()
    {
        gameOverUI.SetActive(true);
    }

    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine. It waits spawnDelay seconds after the
    /// countdown sound, then spawns a new player and a spawn effect that is destroyed after
    /// spawnAnimationLength seconds.
    /// </summary>
    public IEnumerator RespawnPlayer()
    {
        audioManager.PlaySound(respawnCountdownSoundName);

        yield return new WaitForSeconds(spawnDelay);

        audioManager.PlaySound(spawnSoundName);

        Instantiate(playerPrefab, spawnPoint.position, spawnPoint.rotation);
        GameObject clone = Instantiate(spawnPrefab, spawnPoint.position, spawnPoint.rotation).gameObject;
        Destroy(clone, spawnAnimationLength);
    }

    public void KILLPlayer(PlayerStats player)
    {
        Instantiate(deathPrefab, player.transform.position, transform.rotation);
        player.gameObject.GetComponent<PlayerSetup>().PlayerDeath();
    }
    /// <summary>
    /// Static entry point that forwards to the instance in gm, so callers need no reference to the
    /// controller.
    /// </summary>
    public static void KILLEnemy(Enemy enemy, string qiGainName, int shakeSize) 
    {
        gm._KILLEnemy(enemy, qiGainName, shakeSize);
    }
    public void _KILLEnemy(Enemy _enemy, string qiGainName, int shakeSize)
    {
        audioManager.PlaySound(_enemy.deathSoundName);
        // Every listed player gains the enemy's Qi, but boss-hunter health, kill tracking and the
        // five-second maniac window apply only to the single playerStats.
        foreach (PlayerStats player in allPlayerStats)
        {
            if (player != null)
            {
                player.increaseQi(_enemy.qiDrop, qiGainName);
            }
        }
        audioManager.PlaySound("Money");

        if (_enemy.boss)
        {
            if (playerStats.statBoost.bossHunter)
            {
                playerStats.maxHealth += 1;
            }
        }

        Instantiate(_enemy.deathParticles, _enemy.transform.position, Quaternion.identity);

        playerStats.KillEnemy(_enemy);

        // Shows what enemy killed
        enemyKillText.text = qiGainName;
        UIAnim.SetTrigger("EnemyKilled");

        // Adrenaline rush type bullets
        playerStats.statBoost.maniacTime = Time.time + 5f;
    }
    /// <summary>
    /// Carriage kills only play sounds, spawn particles and destroy the carriage; the carriage
    /// grants its own Qi before calling here.
    /// </summary>
    public void _KILLEnemyCarriage(EnemyCarriage _enemy)
    {
        audioManager.PlaySound(_enemy.deathSoundName);
        audioManager.PlaySound("Money");

        Instantiate(_enemy.deathParticles, _enemy.transform.position, Quaternion.identity);

        Destroy(_enemy.gameObject);
    }

    public void HealAllPlayersFull()
    {
        // Each listed player is healed through PlayerSetup's RespawnPlayer(false).
        foreach (PlayerStats playerFriend in allPlayerStats)
        {
            playerFriend.GetComponent<PlayerSetup>().RespawnPlayer(false);
        }
    }
}
