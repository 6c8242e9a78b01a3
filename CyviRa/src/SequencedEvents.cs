/*
 * Each Trigger call invokes the next of _events in order.
 */
using UnityEngine;
using UnityEngine.Events;

public class SequencedEvents : MonoBehaviour
{
  [SerializeField]
  private bool _repeat;
  [SerializeField]
  private UnityEvent[] _events;
  private int _currentEvent;

  public void Trigger()
  {
    // Past the end, calls do nothing unless _repeat is set; then, with three events, the fourth
    // call fires event 0 again.
    if (_currentEvent >= _events.Length)
    {
      if (!_repeat)
        return;
      _currentEvent = 0;
    }
    _events[_currentEvent++].Invoke();
  }
}
