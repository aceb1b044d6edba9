/*
 * While a player stays in this trigger, keeps the kicker kicking and pushes its stop time
 * stopTimeAfterPass seconds ahead.
 */
using UnityEngine;

public class kickSensor : MonoBehaviour
{
    public KungfuKicker kungfuKicker;

    void OnTriggerStay2D(Collider2D _colInfo)
    {
        if (_colInfo.gameObject.CompareTag("Player"))
        {
            kungfuKicker.kicking = true;
            kungfuKicker.kickStopTime = Time.time + kungfuKicker.stopTimeAfterPass;
        }
    }
}
