using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fires one of two inspector-set event lists depending on its on/off state.
/// </summary>
public class SwitchEvent : MonoBehaviour
{
	[SerializeField] private UnityEvent _on;
	[SerializeField] private UnityEvent _off;
	[SerializeField] private bool _state;

	/// <summary>
	/// Switch() toggles the state; both overloads fire _on or _off for the new state.
	/// </summary>
	public void Switch()
	{
		Switch(!_state);
	}

	public void Switch(bool state)
	{
		_state = state;
		if (_state)
			_on.Invoke();
		else
			_off.Invoke();
	}
}
