/*
 * Animates an eye from UpdateManager's per-frame calls, with two routines working together. The
 * lid routine eases the eye's scale toward full size while closing, or toward this object's Awake
 * scale while open. The look routine moves the eye through a looping list of target positions,
 * with random pauses between them. RestartLid picks a random TimedPattern to set the phase and its
 * wait. The shared _close flag halts eye movement during a closing phase.
 */
using CyviRa.Tools;
using CyviRa.Utilities;
using UnityEngine;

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
    /// <summary>
    /// Seconds left in the current lid phase. It is refilled by RestartLid.
    /// </summary>
    private float _waitTimer = default;
    /// <summary>
    /// Pause left before the eye resumes moving toward its current target.
    /// </summary>
    private float _eyeWaitTimer = default;

    private bool _close = default;
    private Vector3 _originalScale = default;

    /// <summary>
    /// Index into _eyeTargets of the position the eye is moving toward.
    /// </summary>
    private int _chosenEyeTarget = default;

    private void Awake() 
    {
        _originalScale = transform.localScale;
    }

    /// <summary>
    /// RestartLid runs before registration, so the first managed update already has a pattern and a
    /// timer.
    /// </summary>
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
                // Each frame the lerp covers a fraction of the remaining gap; for example, speed 2
                // at 60 fps covers about 3.3%. The scale approaches its target without landing
                // exactly on it, which is why both branches test a tolerance band.
                _eye.localScale = Vector3.Lerp(_eye.localScale, Vector3.one, _lidSpeed * Time.deltaTime);
                // The wait timer starts counting once the eye is within 5% of full scale.
                if(_eye.localScale.y is > .95f and < 1.05f)
                {
                    _waitTimer -= Time.deltaTime;
                    if(_waitTimer > 0) { return; }

                    RestartLid();
                }
                break;
            case false:
                _eye.localScale = Vector3.Lerp(_eye.localScale, _originalScale, _lidSpeed * Time.deltaTime);

                // While open, the timer counts down whatever the scale is. The scale is checked
                // only after the timer is spent.
                _waitTimer -= Time.deltaTime;
                if(_waitTimer > 0) { return; }

                // A new pattern is picked once the timer has run out and the eye is within 5% of
                // the original scale.
                if(_eye.localScale.y / _originalScale.y is > .95f and < 1.05f)
                    RestartLid();
                break;
        }
    }

    private void EyeRoutine()
    {
        // The eye holds still while the lid is closing.
        if(_close) { return; }
        if(_eyeWaitTimer > 0) 
        { 
            _eyeWaitTimer -= Time.deltaTime;
            return; 
        }

        var lerpPosition = Vector3.Lerp(_eye.localPosition, _eyeTargets[_chosenEyeTarget], _eyeSpeed * Time.deltaTime);

        _eye.localPosition = lerpPosition;
        // The target advances, and a fresh delay starts, once the eye has reached it.
        if((_eye.localPosition - _eyeTargets[_chosenEyeTarget]).magnitude < .05f)
        {
            // With three targets, the index runs 0, 1, 2, then wraps back to 0.
            if(_chosenEyeTarget >= _eyeTargets.Length - 1)
                _chosenEyeTarget = 0;
            else
                _chosenEyeTarget++;

            _eyeWaitTimer = _eyeMovementDelay.GetRandom();
        }
    }

    private void RestartLid()
    {
        var pattern = _patterns.GetRandom();
        _startTime = Time.time + pattern.Timer;

        switch(pattern.Action)
        {
            case TimedPattern.LidAction.Close:
                // Both actions set the lid to the same rotation, taken from _lidDirection.
                _lidObject.rotation = Quaternion.Euler(_lidDirection);

                // A Close phase has no base wait, so only the random delay added below is waited
                // once the eye is near full scale. An Open phase waits _closeLidsAmount plus that
                // delay; for example, 1 plus a drawn 0.5 gives 1.5 seconds.
                _waitTimer = 0;
                _close = true;
                break;
            case TimedPattern.LidAction.Open:
                _lidObject.rotation = Quaternion.Euler(_lidDirection);

                _waitTimer = _closeLidsAmount;
                _close = false;
                break;
        }

        _waitTimer += _delay.GetRandom();
    }

    /// <summary>
    /// One lid step: whether the lid closes or opens, and the time it is offset by.
    /// </summary>
    [System.Serializable]
    public class TimedPattern
    {
        public enum LidAction { Open, Close }

        [SerializeField] private float _timer = default;
        [SerializeField] private LidAction _action = default;

        public float Timer => _timer;
        public LidAction Action => _action;
    }
}
