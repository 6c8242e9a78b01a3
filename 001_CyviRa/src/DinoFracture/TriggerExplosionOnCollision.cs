using DinoFracture;
using UnityEngine;

namespace DinoFracture
{
	public class TriggerExplosionOnCollision : MonoBehaviour
	{
		private void OnCollisionEnter(Collision col)
		{
		}

		private void Explode(GameObject root, Bounds bounds)
		{
		}

		public FractureGeometry[] Explosives;

		public float Force;

		public float Radius;
	}
}
