using UnityEngine;

// On a camera spot: the ambience PublicCamera plays while the camera is in this zone
public class SoundsToEnable : MonoBehaviour
{
    public bool zapper;
    public bool bubbling;
}
