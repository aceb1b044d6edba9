using UnityEngine;

// The lighting BackgroundTutorial places for the time of day
public class Sky : MonoBehaviour
{
    [HideInInspector]
    public bool bossLevel;
}
