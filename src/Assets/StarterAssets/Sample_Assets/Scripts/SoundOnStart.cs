using UnityEngine;

public class SoundOnStart : MonoBehaviour
{
    AudioManager audioManager;

    public string soundToPlay;
    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.instance;

        // A missing AudioManager only logs an error. The sound is skipped.
        if (audioManager == null)
        {
            Debug.LogError("No audio manager");
            return;
        }

        audioManager.PlaySound(soundToPlay);
    }
}
