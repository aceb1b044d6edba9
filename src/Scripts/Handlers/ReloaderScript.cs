/*
 * Shows a reload progress bar until the time set by Reload has passed, then hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReloaderScript : MonoBehaviour
{
    [SerializeField] private Slider reloadBar;
    [SerializeField] private GameObject reloadGO;

    public float timeToFinishReload;
    private float fullReloadTime;

    private void FixedUpdate()
    {
        if (Time.time < timeToFinishReload)
        {
            if (!reloadGO.activeSelf)
            {
                reloadGO.SetActive(true);
            }
            // Fraction of the reload already elapsed. For example, Reload(2) at time 10 ends at
            // 12, so at time 11 the bar reads 1 - 1/2 = 0.5.
            reloadBar.value = 1 - (timeToFinishReload - Time.time) / fullReloadTime;            
        }
        else 
        {
            if (reloadGO.activeSelf)
            {
                reloadGO.SetActive(false);
            }
        }
    }

    public void Reload(float timeToReload)
    {
        timeToFinishReload = Time.time + timeToReload;
        fullReloadTime = timeToReload;
    }
}
