using UnityEngine;

public class WaterRespawner : MonoBehaviour
{
    // Where the drowned player will reform, and how long they take to get there
    [HideInInspector]
    public Vector2 destination;
    [HideInInspector]
    public float travelTime;

    private float speed;

    void Start()
    {
        speed = Vector2.Distance(transform.position, destination) / travelTime;
    }

    void Update()
    {
        Vector3 target = new Vector3(destination.x, destination.y, transform.position.z);
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

        if (transform.position == target)
        {
            Destroy(gameObject);
        }
    }
}
