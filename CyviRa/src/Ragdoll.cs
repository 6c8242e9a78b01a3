/*
 * Holds a ragdoll's rigidbodies until Activate releases them with a random push that weakens with
 * distance from the hit point. Restart freezes them again, puts them back and hides the object.
 * Awake needs at least one rigidbody, because _bodies[0] is taken as the main body.
 */
using System;
using UnityEngine;

public class Ragdoll : MonoBehaviour {
    [SerializeField] private LayerMask _groundLayer;

    private Rigidbody[] _bodies;
    private Collider[] _colliders;
    private Vector3[] _positions;

    private Rigidbody _mainBody;
    private Vector3 _originalMainBodyPos;

    void Awake () {
        _bodies = GetComponentsInChildren<Rigidbody> ();
        _colliders = GetComponentsInChildren<Collider> ();
        _positions = new Vector3[_bodies.Length];
        for (int i = 0; i < _bodies.Length; i++) {
            _positions[i] = _bodies[i].transform.position;
        }

        _mainBody = _bodies[0];
        _originalMainBodyPos = _positions[0];
    }

    public void Activate (Vector3 hitPoint, float force) {
        gameObject.SetActive (true);
        // SetActive comes first, so an object that was inactive runs Awake here before _bodies is
        // checked.
        if (_bodies == null) {
            return;
        }

        Freeze (false);

        for (int i = 0; i < _bodies.Length; i++) {
            // The push strength falls linearly to zero at 2 units from the hit. A body 0.5 away
            // gets 0.75, so a force of 100 becomes a random magnitude up to 75 in a random
            // direction.
            float distMult = 1 -
                ((hitPoint - _bodies[i].transform.position).magnitude / 2f);
            if (distMult < 0) {
                distMult = 0;
            }

            Rigidbody body = _bodies[i];
            body.AddForce (
                UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range (
                    0,
                    force * distMult
                )
            );

            // Restart returns bodies to these positions from the last Activate, not to the ones
            // recorded in Awake.
            _positions[i] = body.transform.position;
        }
    }

    /// <summary>
    /// Frozen bodies are kinematic and ignore gravity; unfreezing reverses both.
    /// </summary>
    public void Freeze (bool freeze) {
        foreach (Rigidbody body in _bodies) {
            body.isKinematic =
                freeze;
            body.useGravity = !freeze;
        }
    }

    public void Restart () {
        Freeze (true);
        _mainBody.transform.position = _originalMainBodyPos;

        for (int i = 0; i < _bodies.Length; i++) {
            Rigidbody body = _bodies[i];
            body.transform.position = _positions[i];
        }

        gameObject.SetActive (false);
    }
}
