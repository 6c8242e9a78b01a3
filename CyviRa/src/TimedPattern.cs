/*
 * Maps a time onto a serialized sequence of timed steps and returns the step's integer value, or
 * whether it is nonzero.
 */
using UnityEngine;

[System.Serializable]
public class TimedPattern {
	[SerializeField]
	private PatternData[] _pattern;
	[System.Serializable]
	public class PatternData {
		[SerializeField]
		private float _length;
		[SerializeField]
		private int _value;
		public float Length {
			get { return _length; }
		}
		public int Value {
			get { return _value; }
		}
	}
	public bool Evaluate(float time, out int value) {
		value = 0;
		for (int i = 0; i < _pattern.Length; i++) {
			if (time < _pattern[i].Length) {
				value = _pattern[i].Value;
				return true;
			}
			// Lengths 1 and 2 with time 1.5 reach the second step at 0.5.
			time -= _pattern[i].Length;
		}
		// Past the total length, value stays 0.
		return false;
	}
	
	public bool Evaluate(float time, out bool value) {
		bool inside = Evaluate(time, out int intValue);
		value = intValue != 0;
		return inside;
	}
}
