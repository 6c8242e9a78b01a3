/*
 * Trigger passes a random float drawn from _range to the listeners of _onTrigger.
 */
using CyviRa.Utilities;
using UnityEngine;

public partial class RandomRangeEvent : MonoBehaviour
{
  [SerializeField]
  private AdvanceRange _range;
  [SerializeField]
  private RandomRangeEvent.floatEvent _onTrigger;

  public void Trigger()
  {
    _onTrigger.Invoke(_range.GetRandom());
  }

  /// <summary>
  /// A concrete serializable subclass lets Unity store the float listeners in the Inspector.
  /// </summary>
  [System.Serializable]
  public class floatEvent : UnityEngine.Events.UnityEvent<float> { }
}
