using UnityEngine;

public class beeHive : MonoBehaviour
{
    public int recruitmentCost = 5;

    // The recruiting player now carries a hive of its own, so this one goes
    public void AllyRecruited()
    {
        Destroy(gameObject);
    }
}
