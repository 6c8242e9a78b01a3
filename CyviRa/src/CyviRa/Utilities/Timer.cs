using System;
using UnityEngine;

namespace CyviRa.Utilities {
	[System.Serializable]
	public class Timer {
		[SerializeField]
		private float _time;
		private float _currentTime;
		private Action _callback;

		/// <summary>
		/// Stopped until Reset, SetTime or an auto-resetting Tick starts it.
		/// </summary>
		public Timer() {
			Clear();
		}

		/// <summary>
		/// With auto the timer starts at once; otherwise it waits for Reset or SetTime. The callback
		/// runs each time it runs out.
		/// </summary>
		public Timer(float duration, bool auto = true, Action callback = null) {
			_time = duration;
			_callback = callback;
			if (auto)
				Reset();
			else
				Clear();
		}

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
			_time = time;
			if (reset)
				Reset();
		}

		public bool Tick() {
			return Tick(UnityEngine.Time.deltaTime, false);
		}

		public bool Tick(bool autoReset) {
			return Tick(UnityEngine.Time.deltaTime, autoReset);
		}

		public bool Tick(float deltaTime) {
			return Tick(deltaTime, false);
		}

		/// <summary>
		/// Counts down a running timer; true on the tick it runs out, after which it starts over
		/// with autoReset or stops.
		/// </summary>
		public bool Tick(float deltaTime, bool autoReset) {
			if (!Running) {
				if (autoReset)
					Reset();
				return false;
			}
			_currentTime -= deltaTime;
			if (_currentTime > 0f)
				return false;
			if (autoReset)
				Reset();
			else
				Clear();
			_callback?.Invoke();
			return true;
		}

		public void Reset() {
			_currentTime = _time;
		}

		public void ResetRandom() {
		}

		public void Clear() {
			_currentTime = -1f;
		}
	}
}
