/*
 * When the game-over UI starts, it stops the music and plays the game-over sound, then shows a
 * whole-second countdown; after countdownTime seconds it stops all sounds, destroys thingsToDelete
 * and loads the Tutorial scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameOverUITutorial : MonoBehaviour
{
    public int countdownTime = 5;
    public string gameOverSoundName = "GameOver";

    private float returnToLobbyTime;

    public Text returnLobbyCounterText;

    AudioManager audioManager;

    public GameObject[] thingsToDelete;

    // Start is called before the first frame update
    void Start()
    {
        // The countdown is measured from when this component starts, which is when the UI is first
        // enabled.
        returnToLobbyTime = Time.time + countdownTime;
        audioManager = AudioManager.instance;
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }

        audioManager.StopAllMusic();
        audioManager.PlaySound(gameOverSoundName);
    }

    // Update is called once per frame
    void Update()
    {
        // Go back to the tutorial once the countdown ends
        if (Time.time >= returnToLobbyTime)
        {
            if (AudioManager.instance != null) {
                AudioManager.instance.StopAllSounds();
            }

            for (int i = 0; i < thingsToDelete.Length; i++)
            {
                Destroy(thingsToDelete[i]);
            }

            SceneManager.LoadScene("Tutorial");
        }

        float returnCountDown = returnToLobbyTime - Time.time;
        if (returnCountDown >= 0)
        {
            // The cast truncates, so 2.7 seconds left shows 2; the check keeps negative values off
            // the display.
            returnLobbyCounterText.text = ((int)returnCountDown).ToString();
        }
    }
}
