/*
 * On collision, fractures each listed explosive, then pushes its pieces within Radius of the
 * bounds center outward with an impulse of Force.
 */
using DinoFracture;
using UnityEngine;

namespace DinoFracture
{
	public class TriggerExplosionOnCollision : MonoBehaviour
	{
		private void OnCollisionEnter(Collision col)
		{
			foreach (var explosive in Explosives)
			{
				// Removing before adding keeps one Explode listener per explosive after repeated
				// collisions.
				explosive.OnFractureCompleted.RemoveListener(Explode);
				explosive.OnFractureCompleted.AddListener(Explode);
				explosive.ActivateFracture();
			}
		}

		private void Explode(GameObject root, Bounds bounds)
		{
			foreach (var body in root.GetComponentsInChildren<Rigidbody>())
			{
				Vector3 away = body.transform.position - bounds.center;
				// A piece exactly at the center has a zero direction, so it gets no force.
				if (away.magnitude <= Radius)
					body.AddForce(away.normalized * Force, ForceMode.Impulse);
			}
		}

		public FractureGeometry[] Explosives;

		public float Force;

		public float Radius;
	}
}
