/*
 * Holds the umbrella ability object, assigned in the Inspector.
 */
using UnityEngine;

public class AbilityDatabase : MonoBehaviour
{
    [Header("Abilities")]
    public GameObject umbrella;
}
