using UnityEngine;

/// <summary>
/// Each indicator adds qiGain to the player once, when it spawns, and then only drifts upward.
/// </summary>
public class GainIndicator : MonoBehaviour
{
    public float riseSpeed;
    public int qiGain;
    public PlayerStats playerStats;

    // Start is called before the first frame update
    void Start()
    {
        //set references
        playerStats = PlayerStats.instance;

        //increase player qi
        playerStats.increaseQi(qiGain, "gain indicator");
    }

    void FixedUpdate()
    {
        // Rises riseSpeed units per second. For example, riseSpeed 2 moves it 0.04 units per 0.02
        // s physics step.
        transform.Translate(Vector2.up * riseSpeed * Time.fixedDeltaTime);
    }
}
