using UnityEngine;
using UnityEngine.UI;

// On the UIOverlay root: the HUD's way in for the scripts that need its children (PlayerBars, CardGain,
// MunitionsMarket, LoadingScreen) or its Animator
public class UpgradeSlotTracker : MonoBehaviour
{
    public static UpgradeSlotTracker instance;

    private void Awake()
    {
        instance = this;
    }

    // Shows the level's name in the HUD's Level label
    public void UpdateLevel(string level)
    {
        transform.Find("Level").GetComponent<Text>().text = level;
    }
}
