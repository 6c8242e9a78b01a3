/*
 * On first enable, records the pose of each child rigidbody. Once Simulate is requested and a
 * one-second delay after enabling has passed, it puts the bodies back to those poses and hands
 * itself to PhysicsSimulatorManager. The manager then moves it into the physics scene and starts a
 * run. ManagedUpdate counts the delay down and ManagedFixedUpdate acts on the request;
 * UpdateManager calls both while the component is enabled.
 */
using System;
using UnityEngine;

public partial class SimulablePhysics : MonoBehaviour, CyviRa.Tools.IUpdateable {
    [Serializable]
    public partial class BodyData {
        /// <summary>
        /// Set records a body and its pose; Reset puts that pose back.
        /// </summary>
        Rigidbody _body;
        Vector3 _originalPosition;
        Quaternion _originalRotation;

        public void Set (Rigidbody body) {
            _body = body;
            _originalPosition = body.transform.position;
            _originalRotation = body.transform.rotation;
        }

        public void Reset () {
            // Velocity keeps its direction but is cut to 0.1; a body at rest stays at rest,
            // because a normalized zero vector is zero.
            _body.velocity = _body.velocity.normalized *
                0.1f;
            _body.transform.position = _originalPosition;
            _body.transform.rotation = _originalRotation;
        }
    }

    private Vector3 _lastPosition;

    private BodyData[] _bodies;

    private bool _init;
    private float _enabledTime;
    private bool _simulationRequested;

    private void Init () {
        // Bodies are paired with BodyData by index, so this relies on GetComponentsInChildren
        // returning the same order on every call.
        _bodies = new BodyData[GetComponentsInChildren<Rigidbody> ().Length];
        for (int i = 0; i < _bodies.Length; i++) {
            _bodies[i] = new BodyData ();
            _bodies[i].Set (GetComponentsInChildren<Rigidbody> () [i]);
        }
        _init = true;
    }

    void OnEnable () {
        // Sets the delay that ManagedUpdate counts down before a requested simulation may start.
        _enabledTime = 1;
        if (!_init) {
            Init ();
        }

        // Each body is pulled to 0.2 above the root plus a tenth of its offset: a body 1 unit to
        // the right ends 0.1 right and 0.2 up.
        foreach (Rigidbody body in GetComponentsInChildren<Rigidbody> ()) {
            body.MovePosition (
                transform.position + Vector3.up * 0.2f + (
                    (body.transform.position - transform.position) * 0.1f
                )
            );
        }

        CyviRa.Tools.UpdateManager.Instance.AddUpdateable (this);
    }

    void OnDisable () {
        CyviRa.Tools.UpdateManager.Instance.RemoveUpdateable (this);
    }

    public void Simulate () {
        // Switches to layer 17 and leaves the actual start to ManagedFixedUpdate.
        gameObject.layer = 17;
        _simulationRequested = true;
    }

    public void ManagedUpdate () {
        _enabledTime -= Time.deltaTime;
    }

    /// <summary>
    /// Once the second after enabling is over, a requested simulation starts from the recorded
    /// poses of the bodies and is handed to the manager.
    /// </summary>
    public void ManagedFixedUpdate () {
        if (_enabledTime > 0 || !_simulationRequested) {
            return;
        }

        _simulationRequested = false;
        foreach (BodyData body in _bodies) {
            body.Reset ();
        }
        PhysicsSimulatorManager.Instance.AddSimulableObject (this);
        PhysicsSimulatorManager.Instance.Simulate ();
    }
}
