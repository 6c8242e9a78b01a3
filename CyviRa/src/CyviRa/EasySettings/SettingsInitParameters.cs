/*
 * Holds a single public Action callback that callers can set and invoke.
 */
using System;

namespace CyviRa.EasySettings {
	public class SettingsInitParameters {
		public Action OnSettingsIntialized;
	}
}
