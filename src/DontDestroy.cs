/*
 * Keeps its GameObject across scene loads, calling DontDestroyOnLoad at Start and, if
 * dontDestroyUpdate is set, again on every physics tick.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    public bool dontDestroyUpdate;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    private void FixedUpdate()
    {
        if (dontDestroyUpdate)
        {
            DontDestroyOnLoad(gameObject);
        }
    }

}
