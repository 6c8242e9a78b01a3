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
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Trigger()
  {
  }

  /// <summary>
  /// Float overload, so UnityEvents that pass a single float value can bind to it.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Trigger(float time)
  {
  }
}
