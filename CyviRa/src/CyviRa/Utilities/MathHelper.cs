using UnityEngine;

namespace CyviRa.Utilities {
	public static class MathHelper {
		public static float DistancePointToSegment(Vector3 point, Vector3 a, Vector3 b) {
			Vector3 ab = b - a;
			float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / Mathf.Max(ab.sqrMagnitude, Mathf.Epsilon));
			return Vector3.Distance(point, a + ab * t);
		}

		/// <summary>
		/// Quadratic Bezier: starts at p0, ends at p2, bent toward p1.
		/// </summary>
		public static Vector3 GetBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2) {
			float u = 1 - t;
			return p0 * (u * u) + p1 * (2 * u * t) + p2 * (t * t);
		}
	}
}
