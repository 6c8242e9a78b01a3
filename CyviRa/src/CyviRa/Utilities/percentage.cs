using UnityEngine;

namespace CyviRa.Utilities {
	/// <summary>
	/// A share from 0 to 100; Utils.Percentage applies it to a number.
	/// </summary>
	[System.Serializable]
	public struct percentage {
		[Range(0f, 100f)]
		public float value;
	}
}
