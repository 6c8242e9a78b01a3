using UnityEngine;

/// <summary>
/// Prefabs loaded from Resources by path.
/// </summary>
public static class resources
{
    /// <summary>
    /// The muzzle flash; it carries a ParticleSystem.
    /// </summary>
    public static GameObject FLASH_PREFAB { get { return Resources.Load<GameObject>("Prefabs/Flash"); } }
}
