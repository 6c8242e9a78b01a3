using UnityEngine;

namespace CyviRa.Saving {
	/// <summary>
	/// An int asset whose value is saved under the asset's name, so it survives a restart.
	/// </summary>
	public class SaveableAssetInt : ScriptableObject {
		public int Value {
			get { return PlayerPrefs.GetInt(name); }
			set { PlayerPrefs.SetInt(name, value); }
		}
	}
}
