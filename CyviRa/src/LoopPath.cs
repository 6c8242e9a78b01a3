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
		_startTime = Time.time;
	}
	void Update() {
		// _speed is in units per second; the target jumps back to _start each time it reaches _end.
		float distance = (Time.time - _startTime) * _speed;
		_target.position = Vector3.MoveTowards(_start.position, _end.position,
			Mathf.Repeat(distance, Vector3.Distance(_start.position, _end.position)));
	}
}
