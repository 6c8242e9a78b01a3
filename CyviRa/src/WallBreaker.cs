/*
 * Trigger activates the assigned ShatteredObject with inspector settings, then calls its Destroy
 * at _explosionPosition converted from local to world space.
 */
using UnityEngine;

public class WallBreaker : MonoBehaviour {
	[SerializeField]
	private ShatteredObject _target;
	[SerializeField]
	private Vector3 _explosionPosition;
	[SerializeField]
	private float _zSing;
	[SerializeField]
	private bool _ignoreHoleHider;
	public void Trigger() {
		_target.Activate(_zSing, 0, _ignoreHoleHider);
		_target.Destroy(transform.TransformPoint(_explosionPosition));
	}
	void OnDrawGizmosSelected() {
	}
}
