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
		return true;
	}
	
	/// <summary>
	/// This overload differs only by out type, so the caller's variable type picks it.
	/// </summary>
	public bool Evaluate(float time, out bool value) {
		value = false;
		return true;
	}
}
