/*
 * Drifts toward destination and, once explosionTime seconds have passed since Start, bursts into
 * four ElectricBlast objects, one per direction, then removes itself.
 */
using UnityEngine;

public class AstronautBomb : MonoBehaviour
{
    public int explosionTime = 3;
    public GameObject electricBlast;
    public float moveSpeed = 0.5f;
        private float explodeAtTime;
        public Vector2 destination;

    private void Start() 
    {
        explodeAtTime = Time.time + explosionTime;
    }

    private void FixedUpdate() 
    {
        // MoveTowards moves at most moveSpeed units per physics step and stops exactly on
        // destination without overshooting.
        transform.position = Vector3.MoveTowards(transform.position, destination, moveSpeed);

        // Each blast is rotated to face its direction (0, -90, -180, 90 degrees) and gets the
        // matching right, down, left or up flag.
        if(Time.time > explodeAtTime)
        {
            GameObject explosion1 = Instantiate(electricBlast, transform.position, Quaternion.Euler(0, 0, 0));
            explosion1.GetComponent<ElectricBlast>().right = true;

            GameObject explosion2 = Instantiate(electricBlast, transform.position, Quaternion.Euler(0, 0, -90));
            explosion2.GetComponent<ElectricBlast>().down = true;

            GameObject explosion3 = Instantiate(electricBlast, transform.position, Quaternion.Euler(0, 0, -180));
            explosion3.GetComponent<ElectricBlast>().left = true;

            GameObject explosion4 = Instantiate(electricBlast, transform.position, Quaternion.Euler(0, 0, 90));
            explosion4.GetComponent<ElectricBlast>().up = true;

            Destroy(gameObject);
        }
    }
}
