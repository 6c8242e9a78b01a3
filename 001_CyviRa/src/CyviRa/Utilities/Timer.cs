using UnityEngine;

namespace CyviRa.Utilities {
	[System.Serializable]
	public class Timer {
		[SerializeField]
		private float _time;
		private float _currentTime;

		public float Time {
			get { return _time; }
		}

		public float CurrentTime {
			get { return _currentTime; }
		}

		/// <summary>
		/// Any CurrentTime of zero or above counts as running; only a negative value reads as
		/// stopped.
		/// </summary>
		public bool Running {
			get { return CurrentTime >= 0f; }
		}

		public void SetTime(float time, bool reset = false) {
		}

		public bool Tick() {
			return false;
		}

		public bool Tick(bool autoReset) {
			return false;
		}

		public bool Tick(float deltaTime) {
			return false;
		}

		public bool Tick(float deltaTime, bool autoReset) {
			return false;
		}

		public void Reset() {
		}

		public void ResetRandom() {
		}

		public void Clear() {
		}
	}
}
