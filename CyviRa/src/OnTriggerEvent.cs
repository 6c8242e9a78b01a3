using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

#nullable disable
public class OnTriggerEvent : MonoBehaviour
{
  [SerializeField]
  private UnityEvent _onTriggerEnter;

  /// <summary>
  /// Unity sends this only when a trigger collider and a Rigidbody are involved.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnTriggerEnter(Collider other)
  {
    _onTriggerEnter.Invoke();
  }
}
