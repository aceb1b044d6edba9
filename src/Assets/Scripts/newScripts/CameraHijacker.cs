/*
 * Watches for the camera reaching this object along x. When it arrives, it optionally tells the
 * procedural level maker where the next mini zone goes, switches the camera into hijacked mode and
 * removes this component so the trigger fires once.
 */
using UnityEngine;

public class CameraHijacker : MonoBehaviour
{
    private AccordionCamera accordionCam;
    public Transform rightLimit;
    public Transform spawnSpot;

    public bool area49;

    private bool areaReached;
    private int marginForError = 10;

    // Start is called before the first frame update
    void Start()
    {
        accordionCam = AccordionCamera.instance;
    }

    void FixedUpdate()
    {
        if (areaReached)
        {
            return;
        }
        // The camera counts as arrived when its x is within marginForError of this object, for
        // example anywhere from 90 to 110 for an object at x = 100.
        if (accordionCam.transform.position.x <= transform.position.x + marginForError && accordionCam.transform.position.x >= transform.position.x - marginForError)
        {
            MoveNextMiniZone();


            accordionCam.hijackCamera = true;
            // Destroy only removes this component and takes effect after the current step, so the
            // flag below is still set.
            Destroy(this);
            areaReached = true;
        }
    }

    void MoveNextMiniZone()
    {
        if (area49)
        {
            var area49Creator = A49ProceduralLevelMaker.instance;

            // For example, a right limit at x = 50 with a gap of 5 places the next mini zone at x
            // = 55.
            area49Creator.nextMiniZoneSpotX = rightLimit.position.x + area49Creator.gapsBetweenMiniZones;
            area49Creator.lastReset = spawnSpot;
        }
    }
}
