/*
 * Handles scene changes through a static instance: it moves to the next numbered level, returns to
 * the lobby or main menu, and drives a loading screen with a progress slider. Awake sets the
 * instance and the GameMaster taken from the same object. Start fetches AudioManager, which the
 * level and lobby methods use, so those must not be called before Start has run. The lobby and
 * menu exits destroy the listed objects and then this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader instance;
    public GameObject loadingScreen;
    public Slider slider;
    public GameObject[] objectsToDestroy;
    GameMaster gm;
    AudioManager audioManager;

    void Awake()
    {
        gm = GetComponent<GameMaster>();
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;
    }

    public void LoadNextLevel()
    {
        //quite the level's music
        audioManager.StopAllSounds();

        // The counter goes up before the name is built, so level 2 loads "Level3".
        gm.level++;

        SceneManager.LoadScene("Level" + gm.level.ToString());
    }

    //lobby is where player and enemies and npcs are
    public void BackToLobby()
    {
        //quite the level's music
        audioManager.StopAllSounds();

        //only the host can do this
        if (PlayerStats.instance == null)
        {
            Debug.LogError("PlayerStat not found");
        }
        else
        {
            // Only the server asks the lobby manager to switch, but every instance still destroys
            // its own listed objects and this loader.
            if (PlayerStats.instance.isServer)
            {
                NetworkManagerLobby.instance.BackToLobby();
            }
        }

        DestroyGameObjects();
        Destroy(this.gameObject);
    }

    public void BackToMainMenu()
    {
        if (audioManager != null)
        {
            Destroy(audioManager.gameObject);
        }

        //disconnect back to menu
        if (NetworkManagerLobby.instance != null)
        {
            // Both host and client are stopped, so this works whichever role this instance had.
            NetworkManagerLobby.instance.StopHost();
            NetworkManagerLobby.instance.StopClient();
        }

        DestroyGameObjects();
        // The scene load and the Destroy calls take effect after the current frame, so the lines
        // after LoadScene still run.
        SceneManager.LoadScene("MainMenu");
        Destroy(this.gameObject);
        
    }

    public void LoadingScreenOn()
    {
        loadingScreen.SetActive(true);
    }

    public void LoadingScreenOff()
    {
        loadingScreen.SetActive(false);
    }

    public void SetSlider(float percent)
    {
        // The input is divided by 90 and clamped to 0..1. For example, 45 fills half the slider,
        // and 90 or more fills it completely.
        float progress = Mathf.Clamp01(percent/90);
        slider.value = progress;
    }

    public void DestroyGameObjects()
    {
        if (objectsToDestroy.Length > 0)
        {
            foreach (GameObject objectNeedsDeletion in objectsToDestroy)
            {
                Destroy(objectNeedsDeletion);
            }
        }
    }
}
