using UnityEngine;
using UnityEngine.Audio;

public class SelfDestruct : MonoBehaviour
{
    public float destroyTimer = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        // The countdown begins at Start, so an object that stays disabled is never destroyed.
        Destroy(gameObject, destroyTimer);
    }
}
