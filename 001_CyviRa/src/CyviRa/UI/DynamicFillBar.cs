using UnityEngine;
using UnityEngine.UI;

namespace CyviRa.UI
{
    public class DynamicFillBar : DynamicBarBase
    {
        [Space]
        [Header("FillBar Settings")]
        [SerializeField] private Image _fillBar;

        /// <summary>
        /// Trace image that stays behind the fill while the bar empties.
        /// </summary>
        [SerializeField] private Image _emptyTrace;

        /// <summary>
        /// Seconds the empty trace waits before it starts following the fill down.
        /// </summary>
        [SerializeField] private float _emptyTraceDelay;
        [SerializeField] private float _emptyTraceSpeed;

        /// <summary>
        /// Trace image that leads ahead of the fill while the bar fills up.
        /// </summary>
        [SerializeField] private Image _fillTrace;

        /// <summary>
        /// Counts time towards _emptyTraceDelay.
        /// </summary>
        private float _traceTimer = 0;

        protected override void OnVisualChange()
        { }
        protected override void InternalSetValue(float newValue)
        { }
        protected override void UpdateRoutine()
        { }
    }
}
