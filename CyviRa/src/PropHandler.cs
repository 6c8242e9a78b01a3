using System.Collections.Generic;
using UnityEngine;

public class PropHandler : RoomContents
{
    protected Room _room;
    protected List<GameObject> _spawnedProps = new List<GameObject>();

    /// <summary>
    /// Each Spawn destroys the props left from the previous spawn before OnSpawn adds new ones, so
    /// only one set exists at a time.
    /// </summary>
    public void Spawn(Room room)
    {
        _room = room;

        ClearPool();

        OnSpawn(room);
    }

    protected virtual void OnSpawn(Room room) { }

    private void ClearPool()
    {
        for(int i = 0; i < _spawnedProps.Count; i++)
            Destroy(_spawnedProps[i]);

        _spawnedProps.Clear();
    }

    public void Despawn()
    {
        OnDespawn();

        // Destroying the handler also removes the props parented under it.
        Destroy(gameObject);
    }

    protected virtual void OnDespawn() { }
}

/// <summary>
/// Something a room holds (props); a Room also names its contents with the nested Room.RoomContents.
/// </summary>
public class RoomContents : MonoBehaviour { }
