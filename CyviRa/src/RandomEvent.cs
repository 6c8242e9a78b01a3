/*
 * Trigger invokes one of _events picked at random; the integer Random.Range excludes the length.
 */
using UnityEngine;
using UnityEngine.Events;

public class RandomEvent : MonoBehaviour
{
  [SerializeField]
  private UnityEvent[] _events;

  public void Trigger()
  {
    _events[Random.Range(0, _events.Length)].Invoke();
  }
}
