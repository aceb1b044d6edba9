/*
 * Scene singleton of enemy prefabs grouped by tier: level[t].enemy lists the prefabs of tier t.
 */
using UnityEngine;

public class EnemyDatabase : MonoBehaviour
{
    public static EnemyDatabase instance;

    [System.Serializable]
    public class Tier
    {
        public GameObject[] enemy;
    }
    public Tier[] level;
    
    void Awake()
    {
        instance = this;
    }

}
