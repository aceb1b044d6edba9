/*
 * Runs the end-of-game screen: it counts down a few seconds and then, on the server only, calls
 * the lobby manager's BackToLobby. Start stamps the deadline and plays the game-over sound unless
 * victory is set. Update then checks the deadline and shows the whole seconds left on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour
{
    private float returnToLobbyTime;
    public int countdownTime = 5;
    public Text returnLobbyCounterText;
    public string gameOverSoundName = "GameOver";
    private AudioManager audioManager;
    public bool victory = false;

    void Start()
    {
        //set timer
        returnToLobbyTime = Time.time + countdownTime;

        //set referneces
        audioManager = AudioManager.instance;

        //run audio
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
        }

        //game over audio
        if (!victory)
        {
            audioManager.StopAllMusic();
            audioManager.PlaySound(gameOverSoundName);
        }

    }

    void Update()
    {
        //return to lobby
        if (Time.time >= returnToLobbyTime)
        {
            if (PlayerStats.instance == null)
            {
                Debug.LogError("PlayerStat not found");
            }
            else
            {
                // Only the server starts the return, and clients just keep counting. Once the
                // deadline has passed this runs on every Update, so BackToLobby is called each
                // frame until this object goes away.
                if (PlayerStats.instance.isServer)
                {
                    NetworkManagerLobby.instance.BackToLobby();
                }
            }
        }

        //return to menu countdown
        float countDownDisplay = returnToLobbyTime - Time.time;
        if (countDownDisplay >= 0f)
        {
            // The cast truncates, so 4.7 seconds left shows "4" and the last second shows "0".
            // After the deadline the value goes negative and the text stops changing.
            returnLobbyCounterText.text = ((int)countDownDisplay).ToString();
        }
    }
}
