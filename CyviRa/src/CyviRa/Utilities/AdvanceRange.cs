/*
 * Holds a serialized min and max and draws random floats, whole numbers and 2D vectors from them,
 * or clamps values into them.
 */
using UnityEngine;

namespace CyviRa.Utilities {
	[System.Serializable]
	public class AdvanceRange {
		[SerializeField]
		private float _minRange;
		[SerializeField]
		private float _maxRange;

		public float MaxRange {
			get { return _maxRange; }
		}

		public float MinRange {
			get { return _minRange; }
		}
        public delegate void RandInt(int min, int max, ref int item);

		public float GetRandom() {
			return Random.Range(_minRange, _maxRange);
		}

		/// <summary>
		/// Both ends are included, so a 1 to 3 range gives 1, 2 or 3.
		/// </summary>
		public int GetRandomInt() {
			// Unity's integer Random.Range excludes its max, hence the +1; fractional ends shrink
			// inward, so 1.5 to 3.7 draws 2 or 3.
			return Random.Range(Mathf.CeilToInt(_minRange), Mathf.FloorToInt(_maxRange) + 1);
		}

        public void GetRandomIntCustom(RandInt randomGenerator, ref int result)
        {
            // The delegate gets the same rounded ends, but without the +1.
            randomGenerator(Mathf.CeilToInt(_minRange), Mathf.FloorToInt(_maxRange), ref result);
        }

		public Vector2 GetRandomVector2() {
			return new Vector2(GetRandom(), GetRandom());
		}

		public float Clamp(float value) {
			return Mathf.Clamp(value, _minRange, _maxRange);
		}

		public int Clamp(int value) {
			return Mathf.Clamp(value, Mathf.CeilToInt(_minRange), Mathf.FloorToInt(_maxRange));
		}
	}
}
