/*
 * Turns this object each frame toward the nearest player found by findClosest. The angle is taken
 * from sightLine, but which side the player is on comes from this object's own position; with no
 * player, the last rotation is kept.
 */
using UnityEngine;

public class AimAt : MonoBehaviour
{
    public FindClosest findClosest;
    public Transform sightLine;

    // Update is called once per frame
    void Update()
    {
        if (findClosest.closestPlayer != null)
        {
            Vector3 difference = findClosest.closestPlayer.transform.position - sightLine.position;
            difference.Normalize ();
            float rotation_z = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;

            Vector3 otherDirection = findClosest.closestPlayer.transform.position - transform.position;
            otherDirection.Normalize();

            if (otherDirection.x >= 0)
            {
                transform.rotation = Quaternion.Euler(0f, 0f, rotation_z);
            }
            if (otherDirection.x < 0)
            {
                // A target on the left mirrors the rotation around X and negates the angle; for
                // example, a target straight left gives 180 degrees, applied as Euler(180, 0,
                // -180).
                transform.rotation = Quaternion.Euler(180f, 0f, -rotation_z);
            }
        }
    }
}
