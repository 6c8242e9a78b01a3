/*
 * Keeps a separate 3D physics scene that is stepped only by hand, for a set duration after each
 * Simulate call. AddSimulableObject detaches an object and moves it into that scene, recording its
 * parent and scene. FixedUpdate steps the scene with the fixed delta until the countdown runs out.
 * LateUpdate then moves each registered object into the physics scene while a run is active and
 * back to its old scene and parent once it ends. Instance refers to the most recently awakened
 * manager; SimulableObject and other components reach the physics scene through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhysicsSimulatorManager : MonoBehaviour {
    private static PhysicsSimulatorManager _instance;

    public static PhysicsSimulatorManager Instance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// Holds the state for one registered object. _simulating is the state LateUpdate wants, and
    /// _simulatingSet is the state SimulationMode last applied.
    /// </summary>
    [Serializable]
    public class SimulableObject {
        internal SimulablePhysics _object;
        internal Transform _parent;
        internal Scene _scene;
        internal bool _simulating;
        internal bool _simulatingSet;

        /// <summary>
        /// Moves the object, as a root, into the physics scene, or restores its recorded scene and
        /// then its parent; only a root object can move between scenes.
        /// </summary>
        public void SimulationMode (bool simulation) {
            _object.transform.parent = null;
            // Enabling the SimulablePhysics component runs its OnEnable, which repositions the
            // bodies and restarts its one-second delay; disabling it unregisters it from
            // UpdateManager.
            _object.enabled = simulation;
            SceneManager.MoveGameObjectToScene (
                _object.gameObject,
                simulation ? _instance._physicsSceneBase : _scene
            );
            if (!simulation) {
                _object.transform.parent = _parent;
            }
            _simulating = simulation;
            _simulatingSet = _simulating;
        }
    }

    [SerializeField] private float _simulationDuration;
    /// <summary>
    /// AddSimulableRepresentation uses indexes 0, 1 and 2, so this needs at least three entries.
    /// </summary>
    [SerializeField] private Collider[] _simulableColliders;

    private Scene _physicsSceneBase;
    private PhysicsScene _physicsScene;
    private bool _simulating;
    private bool _readyToSimulate;
    private float _physicsSimulationLeft;

    private List<SimulableObject> _simulableObjects;

    void Awake () {
        _instance = this;

        // An existing scene with this name is reused. A new one gets local Physics3D, so the
        // default simulation never steps its bodies and only _physicsScene.Simulate moves them.
        _physicsSceneBase = SceneManager.GetSceneByName (
            "PhysicsSimulatorScene"
        );
        if (!_physicsSceneBase.IsValid ()) {
            _physicsSceneBase = SceneManager.CreateScene (
                "PhysicsSimulatorScene",
                new CreateSceneParameters (LocalPhysicsMode.Physics3D)
            );
        }
        _physicsScene = _physicsSceneBase.GetPhysicsScene ();

        _readyToSimulate = true;

        _simulableObjects = new List<SimulableObject> ();
    }

    public void AddSimulableObject (SimulablePhysics obj) {
        // Registering the same object twice does nothing the second time.
        SimulableObject simulableObject = _simulableObjects.FirstOrDefault (
            o => o._object == obj
        );
        if (simulableObject == null) {
            Transform parent = obj.transform.parent;
            Scene scene = obj.gameObject.scene;

            obj.transform.parent = null;

            SceneManager.MoveGameObjectToScene (
                obj.gameObject,
                _instance._physicsSceneBase
            );

            // _simulatingSet starts false, so the first LateUpdate during a run calls
            // SimulationMode(true), which enables the component.
            _simulableObjects.Add (new SimulableObject () {
                _object = obj,
                _simulating = false,
                _simulatingSet = false,
                _parent = parent,
                _scene = scene
            });

            // These bodies get a PoolObjectLifetime once, on first registration, and deactivate
            // when its timer runs out.
            foreach (Rigidbody body in obj.GetComponentsInChildren<Rigidbody> ()) {
                body.gameObject.AddComponent<PoolObjectLifetime> ();
            }
        }
    }

    /// <summary>
    /// Each prefab is cloned at the collider's pose under the manager. The first clone is moved
    /// into the physics scene and the second and third are destroyed. Any later clones stay under
    /// the manager, and the lifetime components go on the given collider's own bodies, not on the
    /// clones.
    /// </summary>
    public void AddSimulableRepresentation (Collider collider) {
        Collider[] colliders = new Collider[_simulableColliders.Length];
        for (int i = 0; i < _simulableColliders.Length; i++) {
            colliders[i] = GameObject.Instantiate (
                _simulableColliders[i],
                collider.transform.position,
                collider.transform.rotation,
                _instance.transform
            );
        }

        foreach (Rigidbody body in collider.GetComponentsInChildren<Rigidbody> ()) {
            body.gameObject.AddComponent<PoolObjectLifetime> ();
        }

        colliders[0].transform.parent = null;
        SceneManager.MoveGameObjectToScene (
            colliders[0].gameObject,
            _instance._physicsSceneBase
        );
        GameObject.Destroy (colliders[1].gameObject);
        GameObject.Destroy (colliders[2].gameObject);
    }

    /// <summary>
    /// Calling this during a run resets the countdown to the full duration.
    /// </summary>
    public void Simulate () {
        _physicsSimulationLeft = _simulationDuration;
        _simulating = true;
        _readyToSimulate = false;
    }

    void LateUpdate () {
        foreach (var simulableObject in _simulableObjects) {
            // Every frame copies the manager's flag, but scenes are only switched when it differs
            // from the state last applied.
            simulableObject._simulating = _simulating;
            if (simulableObject._simulatingSet != simulableObject._simulating) {
                simulableObject.SimulationMode (simulableObject._simulating);
            }
        }
    }

    void FixedUpdate () {
        if (_simulating) {
            // A 2 s duration with a 0.02 s fixed step gives 100 steps.
            _physicsScene.Simulate (Time.fixedDeltaTime);

            _physicsSimulationLeft -= Time.fixedDeltaTime;
            if (_physicsSimulationLeft <= 0) {
                _simulating = false;
            }
        } else if (!_readyToSimulate) {
            // _readyToSimulate becomes true again on the first fixed step after a run ends.
            _readyToSimulate = true;
        }
    }
}
