using UnityEngine;
using UnityEngine.UI;

// Health bar of an enemy or boss
public class StatusIndicator : MonoBehaviour
{
    public Image healthBar;

    public void SetHealth(int current, int max)
    {
        healthBar.fillAmount = (float)current / max;
    }
}
