/*
 * Each Trigger call rolls 0 to 100 and invokes _event when the roll is below _chances, so 25 fires
 * about one call in four.
 */
using UnityEngine;
using UnityEngine.Events;

public class RandomChanceEvent : MonoBehaviour
{
  [Range(0.0f, 100f)]
  [SerializeField]
  private float _chances;
  [SerializeField]
  private UnityEvent _event;

  public void Trigger()
  {
    if (Random.Range(0f, 100f) < _chances)
      _event.Invoke();
  }
}
