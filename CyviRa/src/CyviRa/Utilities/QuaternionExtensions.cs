using UnityEngine;

namespace CyviRa.Utilities {
	public static class QuaternionExtensions {
		/// <summary>
		/// The rotation's forward laid flat on the XZ plane, normalized when asked.
		/// </summary>
		public static Vector3 ForwardVector2FromQuaternionPlus(this Quaternion rotation, bool normalized) {
			Vector3 forward = rotation * Vector3.forward;
			forward.y = 0;
			return normalized ? forward.normalized : forward;
		}
	}
}
