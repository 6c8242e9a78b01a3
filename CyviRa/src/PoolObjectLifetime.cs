/*
 * Deactivates its game object once _lifeTime stops reporting Running. UpdateManager drives it
 * while enabled: ticks in fixed update and checks in update. The first update after each spawn
 * resets the timer, and deactivation clears _spawned, so the next activation starts a fresh
 * lifetime.
 */
using CyviRa.Tools;
using CyviRa.Utilities;
using UnityEngine;

public class PoolObjectLifetime : MonoBehaviour, IUpdateable {
    [SerializeField] private Timer _lifeTime;

    private bool _spawned;

    void OnEnable () {
        UpdateManager.Instance.AddUpdateable (this);
    }

    void OnDisable () {
        UpdateManager.Instance.RemoveUpdateable (this);
    }

    public void ManagedFixedUpdate () {
        _lifeTime.Tick (Time.fixedDeltaTime);
    }

    public void ManagedUpdate () {
        if (!_spawned) {
            _lifeTime.Reset ();
            _spawned = true;
        } else {
            if (!_lifeTime.Running) {
                _spawned = false;
                gameObject.SetActive (false);
            }
        }
    }
}
