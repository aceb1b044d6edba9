/*
 * Ends a timed demo: once demoEndTime seconds have passed since Start, it destroys the listed
 * objects, clears the camera's screen-shake flags and shows the end screen. MainMenu removes the
 * audio manager, game master and upgrade tracker objects when they exist, then loads the MainMenu
 * scene.
 */
using UnityEngine;

public class DemoEnder : MonoBehaviour
{
    public GameObject[] objToDestroy;
    public GameObject endScreen;

    public int demoEndTime;
    float endTimer;
    bool endTimerReached = false;

    AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        // If Start runs at 2 seconds and demoEndTime is 60, the demo ends at 62.
        endTimer = Time.time + demoEndTime;
        audioManager = AudioManager.instance;
    }

    void FixedUpdate()
    {
        if (Time.time >= endTimer)
        {
            endTimerReached = true;

            foreach (GameObject obj in objToDestroy)
            {
                Destroy(obj);
            }

            // Needs a scene object named exactly "Camera" that carries an Animator.
            Animator camAnim = GameObject.Find("Camera").GetComponent<Animator>();
            camAnim.SetBool("SmallScreenShaking", false);
            camAnim.SetBool("MedScreenShaking", false);
            camAnim.SetBool("LargeScreenShaking", false);

            endScreen.SetActive(true);
        }

        

    }

    public void MainMenu()
    {
        //Destroy Objects
        if (audioManager != null)
        {
            Destroy(audioManager.gameObject);
        }

        if (GameMaster.gm != null)
        {
            Destroy(GameMaster.gm.gameObject);
        }

       

        if (UpgradeSlotTracker.instance != null)
        {
            Destroy(UpgradeSlotTracker.instance.gameObject);
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Destroy(gameObject);



    }
}
