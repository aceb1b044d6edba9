/*
 * Scatters random decor tiles along one tile row at startup, from topLeftSand to 4 units short of
 * firstZonePoint, and exposes PlayerPastGo for StartingLinePasser to set.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class StartingZone : MonoBehaviour
{
    [Header("Decoration")]
    public Tilemap m_CactusParent;
    public TileBase[] decor;
    public Vector2Int topLeftSand;
    public int cactusMinSpace = 10;
    public int cactusMaxSpace = 20;
    public Transform firstZonePoint;
    Vector2Int cactusSpot;
    public bool PlayerPastGo;
    // Start is called before the first frame update
    void Start()
    {
        // Random.Range on ints excludes its upper bound, hence the +1. Spacing values 10 and 20
        // give gaps of 10 to 20 cells inclusive.
        cactusSpot = new Vector2Int(topLeftSand.x + Random.Range(cactusMinSpace, cactusMaxSpace + 1), topLeftSand.y);
        // The cell x is compared directly with a world x. If both spacing values are 0, cactusSpot
        // never advances and the loop never ends.
        while(cactusSpot.x < firstZonePoint.position.x - 4)
        {
            GenerateCactus();
        }
    }
    void GenerateCactus()
    {
        // Picks a decor tile uniformly at random; an empty decor array throws here.
        m_CactusParent.SetTile(new Vector3Int(cactusSpot.x, cactusSpot.y, 0), decor[Random.Range(0, decor.Length)]);
        cactusSpot += new Vector2Int(Random.Range(cactusMinSpace, cactusMaxSpace + 1), 0);
    }
}
