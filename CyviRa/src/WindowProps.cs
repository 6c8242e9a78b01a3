/*
 * Places one instance of each window prefab at a fixed height and at a random horizontal offset
 * within the room's footprint, around this handler.
 */
using CyviRa.Utilities;
using UnityEngine;

public class WindowProps : PropHandler
{
    [SerializeField] private float _verticalOffset = default;
    [SerializeField] private GameObject[] _windows = default;

    protected override void OnSpawn(Room room)
    {
        var width = room.RoomSize.x / 2;
        var lenght = room.RoomSize.y / 2;

        foreach (var window in _windows)
        {
            // Each flag is true on rolls 50 to 99, about half the time. A false flag adds a
            // half-unit shift on that axis.
            var randomizeX = Random.Range(0, 100) >= 50 ? true : false;
            var randomizeY = Random.Range(0, 100) >= 50 ? true : false;

            var x = Random.Range(-width, width - 1) - 0.5f;
            var y = Random.Range(-lenght, lenght - 1) - 0.5f;

            // A 1 by 1 room ends the loop on the first pass, before anything is placed, so it gets
            // no windows.
            if(Mathf.Approximately(room.RoomSize.x, 1) && Mathf.Approximately(room.RoomSize.y, 1)) { break; }

            var randomPosition = transform.position + new Vector3((randomizeX ? 0 : 0.5f) + x, _verticalOffset, (randomizeY ? 0 : 0.5f) + y);
            var prefab = Instantiate(window, randomPosition, Quaternion.identity, transform);

            _spawnedProps.Add(prefab);
        }
    }

    protected override void OnDespawn()
    {
    }
}
