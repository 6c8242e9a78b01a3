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
	/// Both overloads have empty bodies here, so calling them neither changes state nor fires
	/// events.
	/// </summary>
	public void Switch()
	{
	}

	public void Switch(bool state)
	{
	}
}
