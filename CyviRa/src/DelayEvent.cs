using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

#nullable disable
public class DelayEvent : MonoBehaviour
{
  [SerializeField]
  private bool _autoStart;
  [SerializeField]
  private float _time;
  [SerializeField]
  private UnityEvent _onStart;
  [SerializeField]
  private UnityEvent _onTimeOut;

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnEnable()
  {
    if (_autoStart)
      Trigger();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Trigger()
  {
    Trigger(_time);
  }

  /// <summary>
  /// Float overload, so UnityEvents that pass a single float value can bind to it.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Trigger(float time)
  {
    _onStart.Invoke();
    StartCoroutine(TimeOut(time));
  }

  private IEnumerator TimeOut(float time)
  {
    yield return new WaitForSeconds(time);
    _onTimeOut.Invoke();
  }
}
