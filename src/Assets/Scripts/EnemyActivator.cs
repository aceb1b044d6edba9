/*
 * Holds activation flags for an enemy; EnemyChecker sets active when the enemy's head enters its
 * trigger.
 */
using UnityEngine;

public class EnemyActivator : MonoBehaviour
{
    public bool active;
    public bool optional;
}
