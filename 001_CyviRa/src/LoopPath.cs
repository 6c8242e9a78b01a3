using UnityEngine;

public class LoopPath : MonoBehaviour {
	[SerializeField]
	float _speed;
	[SerializeField]
	private Transform _target, _start, _end;
	private float _startTime;

	/// <summary>
	/// OnEnable runs again on each re-activation, so per-enable state restarts each time.
	/// </summary>
	void OnEnable() {
	}
	void Update() {
	}
}
