/*
 * Once the settings store initializes, loads the sound, music and look values, writes defaults
 * back, mirrors them into the sliders, and applies them to audio, the player and music luminosity.
 * The Set methods then persist and apply later slider changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CyviRa.Input;
using CyviRa.EasySettings;

public class SettingsMenu : MonoBehaviour
{
	[Header("Settings")]
	[SerializeField] private string _sfxKey;
	[SerializeField] private string _musicKey;
	[SerializeField] private string _lookKey;

	[Header("UI")]
	[Space]
	[SerializeField] private GameObject _container;
	[SerializeField] private Slider _sfx;
	[SerializeField] private Slider _music;
	[SerializeField] private Slider _look;

	[Header("Events")]
	[Space]
	[SerializeField] private UnityEvent _onOpen;
	[SerializeField] private UnityEvent _onClose;

	public static float LookSensitivity = 0;

	FirstPersonAIO _player;

	private float _baseSensitivity;

	void Start()
	{
		SettingsInitParameters _settingsInit = new SettingsInitParameters();

		_settingsInit.OnSettingsIntialized += () =>
		{
			// Writing each value back stores the default for keys not yet saved, e.g. 0.75 for a
			// first-run sound volume.
			Settings.SetFloat(_sfxKey, Settings.GetFloat(_sfxKey, 0.75f));
			Settings.SetFloat(_musicKey, Settings.GetFloat(_musicKey, 0.75f));
			Settings.SetFloat(_lookKey, Settings.GetFloat(_lookKey, 0.50f));

			_sfx.value = Settings.GetFloat(_sfxKey, 0.75f);
			_music.value = Settings.GetFloat(_musicKey, 0.75f);
			_look.value = Settings.GetFloat(_lookKey, 0.50f);

			_player = GameManager.Instance.Player;
			// Captured once, so later look changes offset from this value rather than stacking.
			_baseSensitivity = _player.sensitivity;

			AudioListener.volume = _sfx.value;
			AudioSettings.Instance.SetMusic(_music.value);
			LookSensitivity = _look.value;
			// A look value of 0.5 keeps the base sensitivity, 1.0 adds 10, and 0 subtracts 10.
			_player.sensitivity = _baseSensitivity + (LookSensitivity - 0.5f) * 20;

			MusicManager.Instance.SetLuminosity(_look.value);
		};
		Settings.Initialize(_settingsInit);
	}

	public void SetSfx(float value)
	{
		Settings.SetFloat(_sfxKey, value);
		AudioListener.volume = value;
	}

	public void SetMusic(float value)
	{
		Settings.SetFloat(_musicKey, value);
		AudioSettings.Instance.SetMusic(value);
	}

	public void SetLook(float value)
	{
		Settings.SetFloat(_lookKey, value);
		LookSensitivity = value;

		MusicManager.Instance.SetLuminosity(value);

		// Before initialization there is no player yet, so the value is only stored and applied to
		// luminosity.
		if (_player != null)
			_player.sensitivity = _baseSensitivity + ( LookSensitivity - 0.5f) * 20;

	}

	public void Open(bool open)
	{
		_container.SetActive(open);

		if (open == true)
			_onOpen.Invoke();
		else
			_onClose.Invoke();
		
	}
}
