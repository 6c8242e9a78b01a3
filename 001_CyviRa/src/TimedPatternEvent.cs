using UnityEngine;
using UnityEngine.Events;

public partial class TimedPatternEvent : MonoBehaviour {
	[SerializeField]
	private TimedPattern _pattern;
	[SerializeField]
	private intEvent _event;
	/// <summary>
	/// _onFinish takes no arguments, so listeners need a parameterless signature.
	/// </summary>
	[SerializeField]
	private UnityEvent _onFinish;

	public void Evaluate(float time) {
	}

	[System.Serializable]
	public class intEvent : UnityEvent<int> { }
}
