/*
 * Shows a whole-second weapon cooldown. WeaponUsed sets the remaining time, and each FixedUpdate
 * decrements it and updates the text. The coolDown object is shown only while time remains.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WeaponUICoolDown : MonoBehaviour
{
    public static WeaponUICoolDown instance;
    public GameObject coolDown;
    private Text coolDownText;
    private float rdyCountdown;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("weapon ui cooldown already in scene");
            Destroy(this);
        }
        coolDownText = coolDown.GetComponent<Text>();
    }
    private void FixedUpdate()
    {
        // In the multiplayer room or main menu, sounds are stopped and the whole overlay is
        // removed. Destruction is deferred, so the rest of this call still runs.
        if (SceneManager.GetActiveScene().name == "MultiplayerRoom" || SceneManager.GetActiveScene().name == "MainMenu")
        {
            if (AudioManager.instance != null)
            {
                AudioManager.instance.StopAllSounds();
            }
            Destroy(gameObject);
        }
        if (rdyCountdown > 0)
        {
            rdyCountdown -= Time.deltaTime;
            // The value is rounded up, so 2.3 seconds left shows 3, and the text reads 1 until the
            // countdown passes zero.
            coolDownText.text = Mathf.Ceil(rdyCountdown).ToString();
            if (coolDown.activeSelf == false)
            {
                coolDown.SetActive(true);
            }
        }
        else
        {
            if (coolDown.activeSelf == true)
            {
                coolDown.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Overwrites any countdown in progress instead of adding to it.
    /// </summary>
    public void WeaponUsed(float x)
    {
        rdyCountdown = x;
    }

}
