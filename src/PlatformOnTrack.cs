/*
 * Moves the object 0.175 units per fixed step along its local axes, in the first direction whose
 * flag is set, checked left, right, up, then down; with no flag set it stays still.
 */
using UnityEngine;

public class PlatformOnTrack : MonoBehaviour
{
    float moveSpeed = 0.175f;

    public bool left=true;
    public bool right=false;
    public bool up=false;
    public bool down=false;

    private void FixedUpdate()
    {
        if (left)
        {
            transform.Translate(new Vector2(-moveSpeed, 0));
        }
        else if (right)
        {
            transform.Translate(new Vector2(moveSpeed, 0));
        }
        else if(up)
        {
            transform.Translate(new Vector2(0,moveSpeed));
        }
        else if (down)
        {
            transform.Translate(new Vector2(0, -moveSpeed));
        }

    }
}
