using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

#nullable disable
public class RandomEvent : MonoBehaviour
{
  /// <summary>
  /// Each entry is its own UnityEvent with separate listeners set in the Inspector.
  /// </summary>
  [SerializeField]
  private UnityEvent[] _events;

  [MethodImpl(MethodImplOptions.NoInlining)]
  public void Trigger()
  {
    _events[Random.Range(0, _events.Length)].Invoke();
  }
}
