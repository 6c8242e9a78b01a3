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
        /// <summary>
        /// RandInt lets a caller supply its own generator; the result comes back through the ref
        /// parameter.
        /// </summary>
        public delegate void RandInt(int min, int max, ref int item);

		public float GetRandom() {
			return 0;
		}

		public int GetRandomInt() {
			return 0;
		}

        public void GetRandomIntCustom(RandInt randomGenerator, ref int result)
        {
        }

		public Vector2 GetRandomVector2() {
			return Vector2.zero;
		}

		public float Clamp(float value) {
			return value;
		}

		public int Clamp(int value) {
			return value;
		}
	}
}
