/*
 * Invokes _onStart at once and _onTimeOut after the given delay in seconds; it starts by a Trigger
 * call, or on enable when _autoStart is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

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

  private void OnEnable()
  {
    if (_autoStart)
      Trigger();
  }

  public void Trigger()
  {
    Trigger(_time);
  }

  public void Trigger(float time)
  {
    _onStart.Invoke();
    // Each call starts its own coroutine, so overlapping triggers each fire _onTimeOut once.
    StartCoroutine(TimeOut(time));
  }

  private IEnumerator TimeOut(float time)
  {
    yield return new WaitForSeconds(time);
    _onTimeOut.Invoke();
  }
}
