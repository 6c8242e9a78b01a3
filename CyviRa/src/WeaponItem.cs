/*
 * Pickup that gives its configured weapon type and ammo to the player when collected; Melee and
 * Gun pass through, any other type logs an error.
 */
using UnityEngine;

using Tools = CyviRa.Tools;

using Random = UnityEngine.Random;

public class WeaponItem : CollectableItem
{
    [SerializeField]
    private Player.weaponType _type;

    [SerializeField]
    private int _ammo;

    protected override void Collect()
    {
        base.Collect();

        switch (_type)
        {
            case Player.weaponType.Melee:
            case Player.weaponType.Gun:
                Player.Instance.PickWeapon(_type, _ammo);
            break;

            default:
                Debug.LogError("Weapon type not set");
            break;
        }
    }
}
