using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

#nullable disable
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
  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Trigger()
  {
  }

  [System.Serializable]
  public class floatEvent : UnityEvent<float> { }
}
