/*
 * Keeps one global map from game objects to their IDamageable, created empty on the first read of
 * WorldDamageables and not replaced afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DamageablesManager {
    private static Dictionary<GameObject, IDamageable> _worldDamageables;
    public static Dictionary<GameObject, IDamageable> WorldDamageables {
        get {
            if (_worldDamageables == null)
                _worldDamageables = new Dictionary<GameObject, IDamageable>();

            return _worldDamageables;
        }
    }
}
