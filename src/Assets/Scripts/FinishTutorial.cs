/*
 * Tutorial exit: counts Player-tagged colliders in the trigger, pulses the animator while any are
 * inside and returns to the main menu on the interact key. RestartTutorial destroys the audio
 * manager and the listed objects, then reloads the Tutorial scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishTutorial : MonoBehaviour
{
    int playerCount;
    InputManager inputManager;
    public Animator anim;
    public GameObject[] objectsToDestroy;

    AudioManager audioManager;

    void Start()
    {
        audioManager = AudioManager.instance;
        inputManager = InputManager.instance;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            // Counting enters and exits lets several players overlap; the exit stays active while
            // at least one remains.
            playerCount += 1;
        }

    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Player"))
        {
            playerCount -= 1;
        }
    }

    void Update()
    {
        if (playerCount > 0)
        {
            anim.SetBool("Pulse", true);
            if (Input.GetKeyDown(inputManager.interact))
            {
                SceneLoader.instance.BackToMainMenu();

            }
        }
        else anim.SetBool("Pulse", false);
    }

    public void RestartTutorial()
    {
        if(audioManager != null) Destroy(audioManager.gameObject);
        DestroyGameObjects();
        SceneManager.LoadScene("Tutorial");
        Destroy(gameObject);
    }

    public void DestroyGameObjects()
    {
        if (objectsToDestroy.Length > 0)
        {
            foreach (GameObject objectToDestroy in objectsToDestroy)
            {
                Destroy(objectToDestroy);
            }
        }

    }



}
