/*
 * Draws the bar with image fill amounts. The main fill follows the animated value, an optional
 * fill trace jumps straight to the target value, and an optional empty trace trails behind the
 * animated value after a delay.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyviRa.UI
{
    public class DynamicFillBar : DynamicBarBase
    {
        [Space]
        [Header("FillBar Settings")]
        [SerializeField] private Image _fillBar;

        [SerializeField] private Image _emptyTrace;

        [SerializeField] private float _emptyTraceDelay;
        [SerializeField] private float _emptyTraceSpeed;

        [SerializeField] private Image _fillTrace;

        private float _traceTimer = 0;

        protected override void OnVisualChange()
        {
            base.OnVisualChange();
            _fillBar.fillAmount = VisualValuePercent;
            if (_fillTrace != null)
                _fillTrace.fillAmount = ValuePercent;
        }
        protected override void InternalSetValue(float newValue)
        {
            base.InternalSetValue(newValue);
            // Every set restarts the delay, even one the base ignores as unchanged, so the empty
            // trace holds until sets stop for _emptyTraceDelay seconds.
            _traceTimer = 0;
        }
        protected override void UpdateRoutine()
        {
            base.UpdateRoutine();
            _traceTimer += DeltaTime;
            if (_emptyTrace != null && _traceTimer >= _emptyTraceDelay)
                _emptyTrace.fillAmount = Mathf.MoveTowards(_emptyTrace.fillAmount, VisualValuePercent, _emptyTraceSpeed * DeltaTime);
        }
    }
}
