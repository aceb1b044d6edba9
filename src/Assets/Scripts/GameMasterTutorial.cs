/*
 * Runs the tutorial scene's game state as a static singleton: Awake takes over gm, caches the
 * overlay menu, animator and kill text, and picks a random time of day. Each frame it toggles the
 * escape menu on Escape or a fresh press of player one's Start button. Each physics step it
 * destroys itself once the multiplayer room or main menu is active, and shows the game-over UI
 * while the player's stats report death. Enemy kills route through the static KILLEnemy, which
 * awards qi, plays sounds, spawns death particles and triggers the kill banner.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Mirror;

public class GameMasterTutorial : MonoBehaviour
{
    #region Singleton
    /// <summary>
    /// Static so KILLEnemy can reach the current instance; each new Awake overwrites it.
    /// </summary>
    public static GameMasterTutorial gm;
    #endregion

    #region Attributes
    [HideInInspector]
    public Transform uiMenu;
    public int level = 1;
    public int numTimesOfDay = 3;
    public int qiPerZone = 12;
    private Animator UIAnim;
    [HideInInspector]
    public int timeOfDay;

    /// <summary>
    /// Turn off the spawning system off, should just flip bool in gm
    /// </summary>
    public bool spawnEnemies = true;

    public string noonSong = "WildWestChineseSong";
    public string dawnSong = "NightTime";
    public string nightSong = "NightTime";

    [Header("Prefabs")]
    public GameObject deathPrefab;
    #endregion

    InputManager inputManager;
    public PlayerStatsTutorial playerStats;
    Text enemyKillText;

    bool startJustPressed;
    bool startPressed;

    // Game over UI
    [SerializeField]
    GameObject gameOverUI;
    public string gameOverSoundName = "GameOver";

    public bool enemyCounterOn = false;

    AudioManager audioManager;

    #region Init

    void Awake()
    {
        // A newer instance destroys the older one's GameObject and takes its place, so the latest
        // loaded manager keeps control.
        if (gm != null)
        {
            if (gm != this)
            {
                Destroy(gm.gameObject);
                Debug.Log("GM Destroyed");
                gm = this;
            }
        }
        else
        {
            gm = this;
        }

        // Acquiring UI components
        Transform gmUI = GameObject.Find("UIOverlay").transform;
        uiMenu = gmUI.Find("Menu");
        UIAnim = gmUI.GetComponent<Animator>();
        enemyKillText = gmUI.Find("EnemyKill").GetComponent<Text>();

        // Turn off some UI components
        if (enemyCounterOn && gmUI.transform.Find("EnemiesLeft").gameObject != null)
        {
            gmUI.transform.Find("EnemiesLeft").gameObject.SetActive(true);
        }
        else
        {
            gmUI.transform.Find("EnemiesLeft").gameObject.SetActive(false);
        }


        // Randomize time
        timeOfDay = UnityEngine.Random.Range(0, numTimesOfDay);
    }

    // Start is called before the first frame update
    void Start()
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
    #endregion

    #region Update
    // Update is called once per frame
    void Update()
    {
        // Start press one
        if (!startPressed)
        {
            // startPressed holds the button state, so startJustPressed is set only on the frame
            // Start goes down, not every frame it is held.
            if (GamePad.GetButton(CButton.Start, PlayerIndex.One))
            {
                this.startJustPressed = true;
                this.startPressed = true;
            }
        }
        else if (!GamePad.GetButton(CButton.Start, PlayerIndex.One))
        {
            this.startPressed = false;
        }

        // Detec esc or start
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscMenu();
        } else if (startJustPressed)
        {
            EscMenu();
        }


        // Cleared at the end of every Update so one press toggles the menu once.
        this.startJustPressed = false;
    }

    private void FixedUpdate()
    {
        // Moving to these scenes stops all sounds and removes this object; Destroy is deferred, so
        // CheckLife still runs this step.
        if (SceneManager.GetActiveScene().name == "MultiplayerRoom" ||
            SceneManager.GetActiveScene().name == "MainMenu")  {
            if (AudioManager.instance != null) {
                AudioManager.instance.StopAllSounds();
            }
            Destroy(this.gameObject);
        }
        CheckLife();
    }
    #endregion


    #region Functionalities
    /// <summary>
    /// EndGame only activates gameOverUI, so it is called again on every physics step while the
    /// player is dead.
    /// </summary>
    void CheckLife()
    {
        if (!playerStats.alive)
        {
            EndGame();
        }
    }

    // UI
    public void EscMenu()
    {
        // Opening resets to the top-level EscMenu page and hides settings and its sub pages, so
        // the menu never reopens on a sub page.
        if (uiMenu.gameObject.activeSelf) {
            audioManager.PlaySound("MenuButtonPress");
            uiMenu.gameObject.SetActive(false);
        }
        else {
            audioManager.PlaySound("MenuButtonPress");
            uiMenu.gameObject.SetActive(true);

            uiMenu.transform.Find("EscMenu").gameObject.SetActive(true);
            uiMenu.transform.Find("SettingsMenu").gameObject.SetActive(false);

            // All the ugly sub settings menus
            uiMenu.transform.Find("Controls").gameObject.SetActive(false);
            uiMenu.transform.Find("Display").gameObject.SetActive(false);
            uiMenu.transform.Find("Audio").gameObject.SetActive(false);
        }
    }

    public void EndGame()
    {
        gameOverUI.SetActive(true);
    }

    public void KILLPlayer(PlayerStatsTutorial player)
    {
        Instantiate(deathPrefab, player.transform.position, transform.rotation);
        Destroy(GameObject.Find("Player"));
    }

    // EVIL MEN
    public static void KILLEnemy(EnemyTutorial enemy, string qiGainName, int shakeSize)
    {
        // Forwards to the current singleton, so a GameMasterTutorial must have run Awake first.
        gm._KILLEnemy(enemy, qiGainName, shakeSize);
    }

    public void _KILLEnemy(EnemyTutorial _enemy, string qiGainName, int shakeSize)
    {
        audioManager.PlaySound(_enemy.deathSoundName);
        playerStats.increaseQi(_enemy.qiDrop, qiGainName);
        audioManager.PlaySound("Money");

        // headless techniques
        if (_enemy.boss && playerStats.statBoost.bossHunter) {
            // With the bossHunter boost, each boss kill raises maxHealth by one.
            playerStats.maxHealth += 1;
        }

        // spawn and death
        Instantiate(_enemy.deathParticles, _enemy.transform.position, Quaternion.identity);
        Destroy(_enemy.gameObject);

        enemyKillText.text = qiGainName;
        UIAnim.SetTrigger("EnemyKilled");

        // self kill activate
        playerStats.statBoost.maniacTime = Time.time + 5f;
    }

    /// <summary>
    /// Carriage kills play the sounds and effects but award no qi and show no kill banner.
    /// </summary>
    public void _KILLEnemyCarriage(EnemyCarriage _enemy)
    {
        audioManager.PlaySound(_enemy.deathSoundName);
        audioManager.PlaySound("Money");

        Instantiate(_enemy.deathParticles, _enemy.transform.position, Quaternion.identity);
        Destroy(_enemy.gameObject);
    }
    #endregion
}
