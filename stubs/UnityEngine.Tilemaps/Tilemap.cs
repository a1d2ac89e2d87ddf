// Stand-in for UnityEngine.Tilemaps: a tilemap of unit cells placed from its transform, holding
// named tiles.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject { }

    public class Tile : TileBase { }

    public class Tilemap : MonoBehaviour
    {
        private Dictionary<(int, int, int), TileBase> _tiles = new Dictionary<(int, int, int), TileBase>();

        public BoundsInt cellBounds => _tiles.Count == 0 ? new BoundsInt() : new BoundsInt
        {
            min = new Vector3Int(_tiles.Keys.Min(k => k.Item1), _tiles.Keys.Min(k => k.Item2), _tiles.Keys.Min(k => k.Item3)),
            max = new Vector3Int(_tiles.Keys.Max(k => k.Item1) + 1, _tiles.Keys.Max(k => k.Item2) + 1, _tiles.Keys.Max(k => k.Item3) + 1),
        };

        public void SetTile(Vector3Int position, TileBase tile) => _tiles[(position.x, position.y, position.z)] = tile;

        public TileBase GetTile(Vector3Int position) => _tiles.TryGetValue((position.x, position.y, position.z), out var t) ? t : null;

        /// <summary>
        /// Cells are unit squares offset from the transform's position, ignoring rotation, scale
        /// and Grid cell size, all of which Unity applies.
        /// </summary>
        public Vector3 CellToWorld(Vector3Int position) => transform.position + new Vector3(position.x, position.y, position.z);
    }
}
