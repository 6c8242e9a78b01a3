/*
 * Listens for room visualization events from DungeonGenerator and may spawn one random PropHandler
 * at a room's position.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropsManager : MonoBehaviour
{
    [SerializeField, Range(0, 100)] private float _propSpawnChance = 50f;
    [SerializeField] private PropHandler[] _propDatabase = default;

    private Dictionary<Room, PropHandler> _spawnedProps = default;

    private void Awake()
    {
        _spawnedProps = new Dictionary<Room, PropHandler>();
        DungeonGenerator.Instance.OnRoomVisualized += OnRoomVisualized;
    }

    private void OnRoomVisualized(Room room, bool visualized)
    {
        // A room is recorded only when a handler spawns, so a room that fails the roll is rolled
        // again on its next event.
        if(_spawnedProps.ContainsKey(room)) return;

        // The integer roll gives 0 to 99; with a chance of 50, the values 0 to 49 spawn.
        if(Random.Range(0, 100) >= _propSpawnChance) { return; }

        var prefab = _propDatabase[Random.Range(0, _propDatabase.Length)];

        var prop = Instantiate(prefab, room.Position, Quaternion.identity);
        prop.Spawn(room);

        _spawnedProps.Add(room, prop);
    }
}
