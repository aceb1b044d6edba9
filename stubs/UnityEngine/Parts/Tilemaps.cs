// Stand-in for UnityEngine's grids and UnityEngine.Tilemaps as Carbon's scripts use them; not Unity's code.
// A rectangular grid of 1x1 cells whose cell (0,0,0) starts at the transform's position; a tilemap is a map from cells
// to tiles. Cells ignore z: the world z of every cell is the grid's.
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public abstract class GridLayout : Behaviour
    {
        public Vector3 cellSize { get { return new Vector3(1f, 1f, 0f); } }

        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 local = worldPosition - transform.position;
            return new Vector3Int((int)System.Math.Floor(local.x), (int)System.Math.Floor(local.y), 0);
        }

        // The world position of the cell's lower-left corner.
        public Vector3 CellToWorld(Vector3Int cellPosition)
        {
            return transform.position + new Vector3(cellPosition.x, cellPosition.y, 0f);
        }
    }

    public class Grid : GridLayout { }
}

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Tilemap : GridLayout
    {
        Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        // A null tile clears the cell.
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position)
        {
            return tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        }

        public T GetTile<T>(Vector3Int position) where T : TileBase { return GetTile(position) as T; }

        public bool HasTile(Vector3Int position) { return GetTile(position) != null; }
    }
}
