/*
 * Destroys its own GameObject once it lies more than distanceBehind units to the left of the
 * accordion camera's x.
 */
using UnityEngine;

public class AccordionBounder : MonoBehaviour
{
    public int distanceBehind = 200;

    AccordionCamera accordionCam;

    void Start()
    {
        accordionCam = AccordionCamera.instance;
    }
    void FixedUpdate()
    {
        if (transform.position.x < accordionCam.transform.position.x - distanceBehind)
        {
            Destroy(gameObject);
        }
    }
}
