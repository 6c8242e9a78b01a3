using System.Collections.Generic;
using UnityEngine;

class Utils {
	/// <summary>
	/// Maps each exit 0–3 to its opposite (0↔2, 1↔3), so two lookups return the start.
	/// </summary>
	public static Dictionary<int, int> OppositeExits = new Dictionary<int, int>() { {0, 2}, {1, 3}, {2, 0}, {3, 1} };
	
	public static Vector2 FlipVector2(Vector2 vect) {
		return Vector2.zero;
	}

	public static float Sign(float f) {
		return f;
	}

	public static int Sign(int i) {
		return i;
	}

	public static Vector3 Flatten(Vector3 vect) {
		return Vector3.zero;
	}
}
