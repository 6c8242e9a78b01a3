using UnityEngine;

namespace CyviRa.Utilities {
	public static class ArrayExtensions {
		/// <summary>
		/// Any entry with the same chance; an empty array throws.
		/// </summary>
		public static T GetRandom<T>(this T[] array) {
			return array[Random.Range(0, array.Length)];
		}
	}
}
