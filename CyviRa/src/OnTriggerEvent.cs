/*
 * Invokes _onTriggerEnter whenever any collider enters this object's trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnTriggerEvent : MonoBehaviour
{
  [SerializeField]
  private UnityEvent _onTriggerEnter;

  private void OnTriggerEnter(Collider other)
  {
    _onTriggerEnter.Invoke();
  }
}
