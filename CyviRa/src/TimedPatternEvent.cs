/*
 * Evaluates a TimedPattern at a caller-supplied time, raising an int event with the step's value,
 * or a finish event past the pattern's end.
 */
using UnityEngine;
using UnityEngine.Events;

public partial class TimedPatternEvent : MonoBehaviour {
	[SerializeField]
	private TimedPattern _pattern;
	[SerializeField]
	private intEvent _event;
	[SerializeField]
	private UnityEvent _onFinish;

	public void Evaluate(float time) {
		if (_pattern.Evaluate(time, out int value))
			_event.Invoke(value);
		else
			_onFinish.Invoke();
	}

	[System.Serializable]
	public class intEvent : UnityEvent<int> { }
}
