using UnityEngine;

namespace CyviRa.Utilities {
	public static class Calculator {
		/// <summary>
		/// The smaller of the two numbers.
		/// </summary>
		public static int LeastBiggerNumber(int a, int b) {
			return Mathf.Min(a, b);
		}
	}
}
