using UnityEngine;

namespace CyviRa.EasySettings {
	/// <summary>
	/// Player-chosen values, kept in PlayerPrefs so they survive a restart.
	/// </summary>
	public static class Settings {
		/// <summary>
		/// The store is ready at once, so the callback runs before this returns.
		/// </summary>
		public static void Initialize(SettingsInitParameters parameters) {
			if (parameters.OnSettingsIntialized != null)
				parameters.OnSettingsIntialized();
		}

		public static float GetFloat(string key, float defaultValue) {
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static void SetFloat(string key, float value) {
			PlayerPrefs.SetFloat(key, value);
		}
	}
}
