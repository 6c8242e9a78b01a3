using CyviRa.Tools;
using CyviRa.Utilities;
using UnityEngine;

/// <summary>
/// Drives a lid open/close cycle and an eye that steps through local target positions, both
/// advanced from ManagedUpdate rather than Unity's Update.
/// </summary>
public class PeepingEye : MonoBehaviour, IUpdateable
{
    [Header("Eye")]
    [SerializeField] private Transform _eye = default;
    [SerializeField] private Vector3[] _eyeTargets = default;
    [SerializeField] private float _eyeSpeed = 1f;
    [SerializeField] private AdvanceRange _eyeMovementDelay = default;

    [Header("Lid"), Space]
    [SerializeField] private Transform _lidObject = default;
    [SerializeField] private Vector3 _lidDirection = default;
    [SerializeField] private float _closeLidsAmount = 1f;
    [SerializeField] private float _lidSpeed = 1f;
    [SerializeField] private AdvanceRange _delay = default;
    [SerializeField] private TimedPattern[] _patterns = default;

    [Header("Eye Crack"), Space]
    [SerializeField] private SpriteRenderer _crackRenderer = default;
    [SerializeField] private SpriteMask _crackMask = default;
    [SerializeField] private Sprite[] _crackSprites = default;

    private float _startTime = default;
    private int _chosenPattern = default;
    private float _waitTimer = default;
    private float _eyeWaitTimer = default;

    private bool _close = default;
    private Vector3 _originalScale = default;

    private int _chosenEyeTarget = default;

    private void Awake() 
    {
        // The scale captured here is what the eye lerps back toward while the lid is open.
        _originalScale = transform.localScale;
    }

    private void OnEnable()
    {
        RestartLid();
        UpdateManager.Instance.AddUpdateable(this);
    }

    private void OnDisable() 
    {
        StopAllCoroutines();
        UpdateManager.Instance.RemoveUpdateable(this);
    }

    public void ManagedFixedUpdate() { }

    public void ManagedUpdate()
    {
        LidRoutine();
        EyeRoutine();
    }

    private void LidRoutine()
    {
        switch(_close)
        {
            case true:
                _eye.localScale = Vector3.Lerp(_eye.localScale, Vector3.one, _lidSpeed * Time.deltaTime);
                // A float is always either above .95 or below 1.05, so this test always passes and
                // the wait timer starts counting on the first frame.
                if(_eye.localScale.y is > .95f or < 1.05f)
                {
                    // Close patterns set the timer to only the random delay, so the closed hold
                    // lasts that long.
                    _waitTimer -= Time.deltaTime;
                    if(_waitTimer > 0) { return; }

                    RestartLid();
                }
                break;
            case false:
                _eye.localScale = Vector3.Lerp(_eye.localScale, _originalScale, _lidSpeed * Time.deltaTime);

                _waitTimer -= Time.deltaTime;
                if(_waitTimer > 0) { return; }

                // Same always-true pattern test, so a new pattern is picked as soon as the timer
                // runs out.
                if(_eye.localScale.y is > .95f or < 1.05f)
                    RestartLid();
                break;
        }
    }

    private void EyeRoutine()
    {
        // The eye only moves while the lid is open.
        if(_close) { return; }
        if(_eyeWaitTimer > 0) 
        { 
            _eyeWaitTimer -= Time.deltaTime;
            return; 
        }

        var lerpPosition = Vector3.Lerp(_eye.localPosition, _eyeTargets[_chosenEyeTarget], _eyeSpeed * Time.deltaTime);

        _eye.localPosition = lerpPosition;
        // This test always passes, so the target advances and a fresh delay starts after a single
        // lerp step.
        if(_eye.localPosition.x is > -0.5f or < 0.5f)
        {
            // Wraps to the first target after the last one, cycling through targets in order.
            if(_chosenEyeTarget >= _eyeTargets.Length - 1)
                _chosenEyeTarget = 0;
            else
                _chosenEyeTarget++;

            _eyeWaitTimer = _eyeMovementDelay.GetRandom();
        }
    }

    private void RestartLid()
    {
        // Picks a pattern at random each time, so the same action can repeat back to back.
        var pattern = _patterns.GetRandom();
        _startTime = Time.time + pattern.Timer;

        switch(pattern.Action)
        {
            case TimedPattern.LidAction.Close:
                _lidObject.rotation = Quaternion.Euler(_lidDirection);

                _waitTimer = 0;
                _close = true;
                break;
            case TimedPattern.LidAction.Open:
                _lidObject.rotation = Quaternion.Euler(_lidDirection);

                // Open patterns wait _closeLidsAmount plus the random delay; with 1 and a delay of
                // 0.5 the eye stays open 1.5 seconds.
                _waitTimer = _closeLidsAmount;
                _close = false;
                break;
        }

        _waitTimer += _delay.GetRandom();
    }
}
