using System.Collections.Generic;
using UnityEngine;

public class HomingModifier : MonoBehaviour
{
    public Transform closestEnemy;
    public float homingStrength = 0.67f;

    List<Transform> gos = new List<Transform>();

    public bool homing;

    void OnTriggerEnter2D(Collider2D col)
    {
        // While homing is off, entering enemy heads are not recorded, even if homing is turned on
        // later.
        if (homing)
        {
            if (col.gameObject.CompareTag("EnemyHead"))
            {
                gos.Add(col.transform);
            }

            // The target is recomputed on every trigger entry, including non-enemy colliders,
            // while homing is on.
            LockOnToEnemy();
        }
    }

    Transform LockOnToEnemy()
    {

        // Initialise our smallest distance to be infinity, so that the first item in our array becomes the closest for now
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        // Destroyed transforms compare equal to null in Unity, so this drops enemies that no
        // longer exist.
        gos.RemoveAll(t => t == null);

        foreach (Transform _transform in gos)
        {
            Vector3 diff = _transform.position - position;
            float curDistance = diff.sqrMagnitude;
            // find out if the distance to the currently iterated item is shorter than our current
            if (curDistance < distance)
            {
                // set the closest item to the currently iterated item
                closestEnemy = _transform;
                // and set the distance to the currently iterated item, so we can get an even closer item
                distance = curDistance;
            }
        }

        // finally we return the closest item from greedy method
        return closestEnemy;
    }
}
