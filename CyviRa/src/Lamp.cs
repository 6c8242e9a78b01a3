/*
 * Light that registers with the update manager and the game manager while enabled and is switched
 * through Turn, which swaps the material, toggles an optional container and records the target
 * state. ManagedUpdate then moves the light's intensity toward that state. Only Environment lamps
 * can be turned off; other types are forced on.
 */
using UnityEngine;

using CyviRa.Tools;

public class Lamp : MonoBehaviour, IUpdateable
{
    public enum type
    {
        Environment = 0,
        Flashlight = 1,
        Dark = 2
    }

    [SerializeField]
    private type _type;

    [SerializeField]
    private Renderer _renderer;

    [SerializeField]
    private Material _onMaterial;

    [SerializeField]
    private Material _offMaterial;

    [SerializeField]
    private AudioSource _turnOnSound;

    [SerializeField]
    private Light _light;

    [SerializeField]
    private float _turnSpeed;

    [SerializeField]
    private GameObject _container;

    private bool _state;
    private bool _init;
    private float _originalIntensity;
    private bool _stateSet;

    private void Init()
    {
        if (_init)
            return;

        // Captured once, from whichever of OnEnable or Turn runs first, as the intensity used for
        // the on state.
        _originalIntensity = _light.intensity;
        _init = true;
    }

    private void OnEnable()
    {
        Init();

        UpdateManager.Instance.AddUpdateable(this);

        if (GameManager.Instance != null)
            GameManager.Instance.AddLamp(this);
    }

    private void OnDisable()
    {
        UpdateManager.Instance.RemoveUpdateable(this);

        if (GameManager.Instance != null)
            GameManager.Instance.RemoveLamp(this);
    }

    public void Turn(bool on, bool flickerMode)
    {
        Init();

        if (_type != type.Environment)
            on = true;

        // Repeated requests for the current state do nothing, while the first call always applies.
        // The sound plays only on a real change to on outside flicker mode.
        if (_stateSet && _state == on)
            return;

        if (on && _stateSet && !flickerMode && _turnOnSound != null)
            _turnOnSound.Play();

        _state = on;
        _stateSet = true;

        _renderer.sharedMaterial = on ? _onMaterial : _offMaterial;

        if (_container != null)
            _container.SetActive(on);

        // Flicker mode snaps intensity; otherwise ManagedUpdate fades it, e.g. from 2 to 0 at turn
        // speed 4 takes 0.5 seconds.
        if (flickerMode)
            _light.intensity = on ? _originalIntensity : 0.0f;
    }

    public void ManagedUpdate()
    {
        if (!_stateSet)
            return;

        float target = _state ? _originalIntensity : 0.0f;
        _light.intensity = Mathf.MoveTowards(_light.intensity, target, _turnSpeed * Time.deltaTime);
    }

    public void ManagedFixedUpdate() { }
}
