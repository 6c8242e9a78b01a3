using UnityEngine;

/// <summary>
/// Sits on a room's wall: when the player touches it, the dungeon's item at itemIndex is collected
/// and the room's puzzle indicator stays hidden.
/// </summary>
public class ItemTrigger : MonoBehaviour
{
    public int itemIndex;

    private void OnTriggerEnter(Collider other)
    {
        DungeonGenerator.ItemInstanceData data = DungeonGenerator.Instance._itemInstances[itemIndex];
        if (other.tag == "Player" && !data.collected)
        {
            data.collected = true;
            DungeonGenerator.Instance.CollectItem(data.item);
            GetComponentInParent<Room>().itemCollected = true;
        }
    }
}
