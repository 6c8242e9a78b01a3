using UnityEngine;

namespace CyviRa.UI
{
    public partial class DynamicBarBase : MonoBehaviour
    {
        // Customisable
        [Header("Core Settings")]
        [SerializeField] protected float _minValue = 0;
        /// <summary>
        /// Upper bound of the range the bar's value is measured against; _minValue gives the lower
        /// bound.
        /// </summary>
        [SerializeField] protected float _maxValue;
        [SerializeField] protected float _value;
        [SerializeField] protected float _fillSpeed;
        [SerializeField] protected float _emptySpeed;
        /// <summary>
        /// When true, timing is meant to use unscaled delta time, so the bar keeps animating even
        /// while the game's time scale is changed.
        /// </summary>
        [SerializeField] private bool _unescaledDeltaTime = false;

        [Space]
        [Header("Events")]
        [SerializeField] private floatEvent _onValueChange;
        [SerializeField] private floatEvent _onEmpty;
        [SerializeField] private floatEvent _onFill;

        // Values
        protected float _previousValue;
        /// <summary>
        /// The value currently drawn. It can lag behind _value while the bar animates towards it at
        /// _fillSpeed or _emptySpeed.
        /// </summary>
        protected float _visualValue;
        protected bool _init;

        public delegate void d_visualChange();
        /// <summary>
        /// Public delegate field for visual updates. It is null until something subscribes to it.
        /// </summary>
        public d_visualChange OnVisualChanged;

        public virtual float MinValue { get { return 0; } set { } }
        public virtual float MaxValue { get { return 0; } set { } }
        public float Value { get { return 0; } set { } }
        public virtual float FillSpeed { get { return 0; } set { } }
        public virtual float EmptySpeed { get { return 0; } set { } }
        public float PreviousValue {  get { return 0; } }
        public float VisualValue { get { return 0; } }
        protected float DeltaTime { get { return 0; } }
        public float VisualValuePercent { get { return 0; } }
        public float ValuePercent { get { return 0; } }
        public float PreviousValuePercent { get { return 0; } }

        // Methods
        private void Awake()
        {
            // Runs when the component wakes in play mode.
            Init();
        }
        private void OnValidate()
        {
            // OnValidate also runs in the editor whenever a serialized field changes, so Init must
            // be safe to repeat on an already set-up bar.
            Init();
        }
        private void Init()
        { }
        /// <summary>
        /// Hook for subclasses to add setup. Overrides should call the base version first.
        /// </summary>
        protected virtual void InternalInit()
        { }
        public virtual void Empty()
        { }
        public virtual void Fill()
        { }
        /// <summary>
        /// Subclasses override this to react to a new value, for example by restarting trace
        /// timing.
        /// </summary>
        protected virtual void InternalSetValue(float newValue)
        { }
        protected virtual float InternalGetValue()
        { return 0; }
        protected virtual void InternalSetMinValue(float newValue)
        { }
        protected virtual void InternalSetMaxValue(float newValue)
        { }
        protected virtual void OnVisualChange()
        { }
        /// <summary>
        /// Steps the visual value towards the target value.
        /// </summary>
        protected virtual void VisualRoutine()
        { }
        protected virtual void UpdateRoutine()
        { }
        private void Update()
        { }

        [System.Serializable]
        public class floatEvent : UnityEngine.Events.UnityEvent<float> { }
    }
}
