/*
 * Shows the tutorial player's qi as text: Start caches the PlayerStatsTutorial singleton and this
 * object's Text component, and every physics step rewrites the label from the cached stats.
 */
using UnityEngine;
using UnityEngine.UI;

public class QiTextTutorial : MonoBehaviour
{
    private PlayerStatsTutorial stats;
    private Text text;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerStatsTutorial.instance != null)
        {
            stats = PlayerStatsTutorial.instance;
        }
        else
        {
            Debug.LogError("Stats not found");
        }

        if (GetComponent<Text>() != null)
        {
            text = GetComponent<Text>();
        }
        else
        {
            Debug.LogError("Text not found");
        }
    }

    private void FixedUpdate()
    {
        // Polled every fixed step, so any change to qi shows up within one physics tick without
        // the stats notifying this label.
        text.text = stats.qi.ToString();
    }
}
