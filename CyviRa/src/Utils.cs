/*
 * Static helpers: opposite exits among four indices, vector swizzles, signs and rounded
 * percentages.
 */
using System.Collections.Generic;
using UnityEngine;

class Utils {
	/// <summary>
	/// Indices two apart are opposites, so exit 1 pairs with 3.
	/// </summary>
	public static Dictionary<int, int> OppositeExits = new Dictionary<int, int>() { {0, 2}, {1, 3}, {2, 0}, {3, 1} };
	
	public static Vector2 FlipVector2(Vector2 vect) {
		return new Vector2(vect.y, vect.x);
	}

	public static float Sign(float f) {
		return System.Math.Sign(f);
	}

	public static int Sign(int i) {
		return System.Math.Sign(i);
	}

	public static Vector3 Flatten(Vector3 vect) {
		return new Vector3(vect.x, 0, vect.z);
	}

	public static class Percentage {
		/// <summary>
		/// The given share of value, rounded to a whole number.
		/// </summary>
		public static int GetPercentage(CyviRa.Utilities.percentage percentage, int value) {
			// For example, 30 percent of 7 gives 2.1, rounded to 2.
			return Mathf.RoundToInt(value * percentage.value / 100f);
		}
	}
}
