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
            case Player.weaponType.Weapon1:
                Player.Instance.UnlockWeapon(Player.weaponType.Weapon1);

                // Ammo slots are zero-based while the enum values start at 1, so Weapon1 maps to
                // slot 0.
                Player.Instance.AddAmmo((int)Player.weaponType.Weapon1 - 1, _ammo);

                // The switch index is the enum's integer value, matching the slot plus one.
                Player.Instance.SwitchWeapon(1);
            break;

            case Player.weaponType.Weapon2:
                Player.Instance.UnlockWeapon(Player.weaponType.Weapon2);

                Player.Instance.AddAmmo((int)Player.weaponType.Weapon2 - 1, _ammo);

                Player.Instance.SwitchWeapon(2);
            break;

            // Reached when the inspector leaves the type unset; nothing is unlocked or added.
            default:
                Debug.LogError("Weapon type not set");
            break;
        }
    }
}
