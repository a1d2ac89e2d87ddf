/*
 * Reads a room tilemap once at Awake into a lookup from tile name to the world positions of its
 * cells, then hides the tilemap, which serves only as data. It also collects the beds. Static
 * accessors on the stored instance return random points, a random zone point, free or occupied
 * beds, and the exit. All of them need Awake to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Map : MonoBehaviour
{
    [SerializeField] private UnityEngine.Tilemaps.Tilemap _roomsMap;
    [SerializeField] private Transform _spawnPoint;
    private IDictionary<string, IList<Vector3>> _rooms;
    private static Map _instance;
    private Bed[] _beds;

    public enum Zone
    {
        Admission,
        Surgery,
        Kitchen,
        OperatingTheatre
    }

    private void Awake()
    {
        _rooms = new Dictionary<string, IList<Vector3>>();
        foreach (var position in _roomsMap.cellBounds.allPositionsWithin)
        {
            var tile = _roomsMap.GetTile(position);
            if (tile != null)
            {
                // Cells with the same tile name form one room, so a room's list grows by one
                // position for each of its cells.
                if (!_rooms.ContainsKey(tile.name))
                {
                    _rooms.Add(tile.name, new List<Vector3>());
                }
                _rooms[tile.name].Add(_roomsMap.CellToWorld(position));
            }
        }
        _instance = this;
        _roomsMap.gameObject.SetActive(false);
        // Beds are gathered only once, so beds created after Awake are never returned.
        _beds = FindObjectsOfType<Bed>();
    }

    public static Vector3 GetRandomPoint(Zone? zone)
    {
        string zoneString = null;
        if (zone.HasValue)
        {
            switch (zone.Value)
            {
                case Zone.Admission: zoneString = "hall"; break;
                case Zone.Surgery: zoneString = "surgery"; break;
                case Zone.Kitchen: zoneString = "kitchen"; break;
                case Zone.OperatingTheatre: zoneString = "operating-theatre"; break;
            }
        }
        // Each zone maps to a fixed tile name. A missing zone falls back to any room, and a tile
        // name not in the lookup throws KeyNotFoundException.
        return zoneString != null ? _instance._rooms[zoneString].GetRandomItem() : GetRandomPoint();
    }

    public static Vector3 GetRandomPoint()
    {
        // All rooms' cells go into one list, so larger rooms are picked in proportion to their
        // cell count.
        return _instance._rooms.Values.SelectMany(r => r).ToList().GetRandomItem();
    }

    public static Bed GetFreeBed()
    {
        try
        {
            // If picking from the filtered beds throws ArgumentOutOfRangeException, the method
            // returns null instead.
            return _instance._beds.Where(b => b.IsFree).GetRandomItem();
        }
        catch (System.ArgumentOutOfRangeException e)
        {
            return null;
        }
    }

    public static Bed GetRandomOccupiedBed()
    {
        try
        {
            // Occupied means not free, which includes reserved beds, and beds that are being
            // carried are left out.
            return _instance._beds.Where(b => !b.IsFree && !b.IsMoving).GetRandomItem();
        }
        catch (System.ArgumentOutOfRangeException e)
        {
            return null;
        }
    }

    public static Vector3 GetExit()
    {
        return _instance._spawnPoint.position;
    }
}
