/*
 * Counts from zero to _maxTime at _speed per second, reporting each frame's time or curve value,
 * then fires _onFinish.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public partial class LifetimeEvent : MonoBehaviour
{
  [SerializeField]
  private float _speed;
  [SerializeField]
  private float _maxTime;
  [SerializeField]
  private bool _useCurve;
  [SerializeField]
  private AnimationCurve _curve;
  [SerializeField]
  private LifetimeEvent.floatEvent _onTimePass;
  [SerializeField]
  private UnityEvent _onFinish;

  /// <summary>
  /// Public and parameterless, so it can be wired as a UnityEvent target in the Inspector.
  /// </summary>
  public void Trigger()
  {
    // Retriggering restarts the count from zero instead of running two counts at once.
    StopAllCoroutines();
    StartCoroutine(Lifetime());
  }

  private IEnumerator Lifetime()
  {
    float time = 0;
    while (true)
    {
      _onTimePass.Invoke(_useCurve ? _curve.Evaluate(time) : time);
      if (time >= _maxTime)
        break;
      yield return null;
      // Clamped, so the last report is exactly _maxTime: with _maxTime 1, time 0.9 and a step of
      // 0.2 it gives 1, not 1.1.
      time = Mathf.Min(time + Time.deltaTime * _speed, _maxTime);
    }
    _onFinish.Invoke();
  }

  [System.Serializable]
  public class floatEvent : UnityEvent<float> { }
}
