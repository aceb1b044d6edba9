/*
 * Sets StartingZone.PlayerPastGo when an object tagged "Player" enters this trigger, but only
 * after startTime seconds have passed since Start.
 */
using UnityEngine;

public class StartingLinePasser : MonoBehaviour
{
    public StartingZone startingZone;
    public int startTime = 2;
    float startTimeOn;
    bool canPass;
    // Start is called before the first frame update
    void Start()
    {
        canPass = false;
        startTimeOn = Time.time + startTime;
    }
    private void FixedUpdate()
    {
        // Entries before the delay are ignored and not replayed, so the player must enter the
        // trigger again afterwards.
        if(canPass == false && Time.time >= startTimeOn)
        {
            canPass = true;
        }
    }
    private void OnTriggerEnter2D(Collider2D _colInfo)
    {
        if (_colInfo.CompareTag("Player") && canPass)
        {
            startingZone.PlayerPastGo = true;
        }
    }
}
