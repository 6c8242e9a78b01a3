/*
 * Pickup whose collection wins the level through the game manager.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class KeyItem : CollectableItem
{
    protected override void Collect()
    {
        base.Collect();

        GameManager.Instance.Win();
    }
}
