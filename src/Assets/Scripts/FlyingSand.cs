/*
 * Moving sand that travels at moveSpeed until destructTime passes or SelfDestruct is called, then
 * falls for animTime seconds and destroys itself. Before that it detaches any Player-tagged child
 * so the player is not destroyed with it.
 */
using UnityEngine;

public class FlyingSand : MonoBehaviour
{
    public Vector2 moveSpeed = new Vector2(-10,0);
    public float destructTime = 10F;
    Vector2 endSpeed = new Vector2(0, -10);
    float endTime;
    bool destructStarted;
    int animTime = 6;
    float destroyTime;

    // Start is called before the first frame update
    void Start()
    {
        endTime = Time.time + destructTime;
        // The falling speed matches the horizontal speed: the default (-10, 0) gives (0, -10).
        endSpeed = new Vector2(0, -Mathf.Abs(moveSpeed.x));
    }

    void FixedUpdate()
    {
        if (!destructStarted)
        {
            if (Time.time >= endTime)
                SelfDestruct();
            transform.Translate(moveSpeed * Time.deltaTime);
        }
        else
        {
            transform.Translate(endSpeed * Time.deltaTime);
            if(Time.time >= destroyTime)
            {
                gameObject.tag = "Obstacle";
                foreach(Transform child in transform)
                {
                    if(child.CompareTag("Player"))
                    {
                        child.parent = null;
                    }
                }
                Destroy(gameObject);
            }
        }
    }

    public void SelfDestruct()
    {
        // Calling this again restarts the 6 second fall.
        destroyTime = Time.time + animTime;
        destructStarted = true;
    }
}
