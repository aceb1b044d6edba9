/*
 * Level exit: while a player with an enabled PlatformerCharacter2D stands in the trigger, the
 * animator pulses. Pressing the interact key loads the next level through PlayerStats if
 * EnemyCounter reports no enemies left, and otherwise plays the KillAllEnemies prompt on the
 * upgrade slot tracker.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishBuilding : MonoBehaviour
{
    /// <summary>
    /// A single flag, not a count: any qualifying player leaving clears it even if another is still
    /// inside.
    /// </summary>
    bool playerIn;
    InputManager inputManager;
    public Animator anim;

    AudioManager audioManager;

    void Start()
    {
        inputManager = InputManager.instance;
        if(AudioManager.instance == null)
        {
            Debug.Log("AudioManager not found");
        }
        else audioManager = AudioManager.instance;
        playerIn = false;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player") && col.GetComponent<PlatformerCharacter2D>().enabled)
            playerIn = true;
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player") && col.GetComponent<PlatformerCharacter2D>().enabled)
            playerIn = false;
    }

    void Update()
    {
        if (playerIn)
        {
            anim.SetBool("Pulse", true);
            // GetKeyDown is true for one frame only, so it is read in Update rather than
            // FixedUpdate.
            if (Input.GetKeyDown(inputManager.interact))
            {
                if(EnemyCounter.instance.enemyCount <= 0)
                {
                    if (audioManager != null)
                        audioManager.PlaySound("MenuButtonPress");
                    PlayerStats.instance.LoadNextLevel();
                }
                else
                {
                    UpgradeSlotTracker.instance.GetComponent<Animator>().SetTrigger("KillAllEnemies");
                }

            }
        }
        else anim.SetBool("Pulse", false);
    }

}
