/*
 * Holds bee hive and cowboy ghost objects, assigned in the Inspector.
 */
using UnityEngine;

public class AllyDatabase : MonoBehaviour
{
    public GameObject beeHive;
    public GameObject cowboyGhost;
}
