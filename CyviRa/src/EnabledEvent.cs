/*
 * Fires one inspector-set UnityEvent whenever this component is enabled and another whenever it is
 * disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnabledEvent : MonoBehaviour {
	[SerializeField]
	private UnityEvent _onEnable;
	[SerializeField]
	private UnityEvent _onDisable;
	void OnEnable() {
		_onEnable.Invoke();
	}
	void OnDisable() {
		_onDisable.Invoke();
	}
}
