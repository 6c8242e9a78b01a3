/*
 * A bar whose value is clamped between a minimum and a maximum, with a separate visual value that
 * eases toward the real value each frame at a fill or empty speed. Setting Value clamps it,
 * records the previous value and raises change, empty or full events. Update then moves the visual
 * value and calls OnVisualChange, which subclasses override to draw and which raises
 * OnVisualChanged for listeners. Init runs on Awake and on editor validation, snapping the
 * previous and visual values to the clamped value.
 */
using UnityEngine;

namespace CyviRa.UI
{
    public partial class DynamicBarBase : MonoBehaviour
    {
        // Customisable
        [Header("Core Settings")]
        [SerializeField] protected float _minValue = 0;
        [SerializeField] protected float _maxValue;
        [SerializeField] protected float _value;
        [SerializeField] protected float _fillSpeed;
        [SerializeField] protected float _emptySpeed;
        [SerializeField] private bool _unescaledDeltaTime = false;

        [Space]
        [Header("Events")]
        [SerializeField] private floatEvent _onValueChange;
        [SerializeField] private floatEvent _onEmpty;
        [SerializeField] private floatEvent _onFill;

        // Values
        protected float _previousValue;
        protected float _visualValue;
        protected bool _init;

        public delegate void d_visualChange();
        public d_visualChange OnVisualChanged;

        public virtual float MinValue { get { return _minValue; } set { InternalSetMinValue(value); } }
        public virtual float MaxValue { get { return _maxValue; } set { InternalSetMaxValue(value); } }
        public float Value { get { return InternalGetValue(); } set { InternalSetValue(value); } }
        public virtual float FillSpeed { get { return _fillSpeed; } set { _fillSpeed = value; } }
        public virtual float EmptySpeed { get { return _emptySpeed; } set { _emptySpeed = value; } }
        public float PreviousValue {  get { return _previousValue; } }
        public float VisualValue { get { return _visualValue; } }
        /// <summary>
        /// Unscaled time keeps the bar animating while Time.timeScale is zero.
        /// </summary>
        protected float DeltaTime { get { return _unescaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime; } }
        /// <summary>
        /// InverseLerp clamps to 0..1; with min 0, max 200 and visual value 50 this gives 0.25.
        /// </summary>
        public float VisualValuePercent { get { return Mathf.InverseLerp(_minValue, _maxValue, _visualValue); } }
        public float ValuePercent { get { return Mathf.InverseLerp(_minValue, _maxValue, _value); } }
        public float PreviousValuePercent { get { return Mathf.InverseLerp(_minValue, _maxValue, _previousValue); } }

        // Methods
        private void Awake()
        {
            Init();
        }
        private void OnValidate()
        {
            Init();
        }
        private void Init()
        {
            _value = Mathf.Clamp(_value, _minValue, _maxValue);
            _previousValue = _value;
            _visualValue = _value;
            // Init repeats on every OnValidate, but InternalInit runs only the first time, so
            // subclass setup such as adding the first unit is not repeated.
            if (!_init)
            {
                _init = true;
                InternalInit();
            }
            OnVisualChange();
        }
        protected virtual void InternalInit()
        { }
        public virtual void Empty()
        {
            Value = _minValue;
        }
        public virtual void Fill()
        {
            Value = _maxValue;
        }
        protected virtual void InternalSetValue(float newValue)
        {
            newValue = Mathf.Clamp(newValue, _minValue, _maxValue);
            // A value that is unchanged after clamping raises no events, so pushing past a bound
            // that is already reached does nothing.
            if (newValue == _value)
                return;
            _previousValue = _value;
            _value = newValue;
            _onValueChange.Invoke(_value);
            // The empty check comes first, so when min equals max only onEmpty fires.
            if (_value == _minValue)
                _onEmpty.Invoke(_value);
            else if (_value == _maxValue)
                _onFill.Invoke(_value);
        }
        protected virtual float InternalGetValue()
        { return _value; }
        protected virtual void InternalSetMinValue(float newValue)
        {
            _minValue = newValue;
            // Reassigning Value re-clamps the current value into the new range and fires events if
            // it moved; lowering max from 100 to 60 with value 80 sets 60 and raises onFill.
            Value = _value;
        }
        protected virtual void InternalSetMaxValue(float newValue)
        {
            _maxValue = newValue;
            Value = _value;
        }
        protected virtual void OnVisualChange()
        {
            OnVisualChanged?.Invoke();
        }
        protected virtual void VisualRoutine()
        {
            if (_visualValue == _value)
                return;
            // Rising uses the fill speed and falling the empty speed, in units per second;
            // MoveTowards never overshoots, so the visual value lands exactly on the value.
            float speed = _value > _visualValue ? _fillSpeed : _emptySpeed;
            _visualValue = Mathf.MoveTowards(_visualValue, _value, speed * DeltaTime);
            OnVisualChange();
        }
        protected virtual void UpdateRoutine()
        {
            VisualRoutine();
        }
        private void Update()
        {
            UpdateRoutine();
        }

        [System.Serializable]
        public class floatEvent : UnityEngine.Events.UnityEvent<float> { }
    }
}
