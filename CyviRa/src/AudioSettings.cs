/*
 * Holds the game's audio clips, random-noise tuning and audio mixer as serialized settings,
 * exposed through read-only properties. It also stores two volume levels, SFX and music, each in
 * the 0–1 range. These levels are converted to decibels and written to exposed mixer parameters.
 * RuntimeInit replays the stored levels through the same setters, and each setter keeps the new
 * level in its field so the stored value matches the mixer. GetRandomNoise picks one clip at
 * random from the configured list.
 */
using System;
using CyviRa.Settings;
using CyviRa.Utilities;
using UnityEngine;
using UnityEngine.Audio;

[EasySettings]
public class AudioSettings : EasySettingsProvider<AudioSettings>
{
    /// <summary>
    /// These are prefixes of exposed mixer parameter names, not group lookups; "Volume" is appended
    /// when the value is set.
    /// </summary>
    private const string MIXER_GROUP_SFX = "SFX";
    private const string MIXER_GROUP_MUSIC = "Music";

    [SerializeField, Tooltip("Audio clip played when player enters a new zone for the first time. (Not yet implemented.)")]
    private AudioClip _ambientTrack;

    [SerializeField, Tooltip("Audio clip played when player enters a room that the enemies occupy for the first time.")]
    private AudioClip _chaseTrack;

    [SerializeField, Tooltip("Audio clip played when player enters a room that the player have never been in before. (Not yet implemented.)")]
    private AudioClip _firstSpotSound;

    [SerializeField, Tooltip("Audio clip played when player reaches the boss room for the first time. (Not yet implemented.)")]
    private AudioClip _winSound;

    [SerializeField, Tooltip("Audio clip played when popup screen about next level unlocked by winning the game is displayed.")]
    private AudioClip _levelUpSound;

    [SerializeField, Space, Tooltip("Frequency range at which random noise sounds will be played around the player.")]
    private AdvanceRange _randomNoisesRate;
    
    [SerializeField, Tooltip("List of audio clips that will be played at random rate with player as the source.")]
    private AudioClip[] _randomNoiseSounds;

    [SerializeField, Tooltip("To what distance could random noise sounds be heard from different zone.")]
    private float _randomNoiseDistance;
    
    [SerializeField, Space]
    private AudioMixer _audioMixer;

    [SerializeField, Range(0f, 1f), Tooltip("Stored SFX volume level, applied to the mixer when play starts.")]
    private float SFX;

    [SerializeField, Range(0f, 1f), Tooltip("Stored music volume level, applied to the mixer when play starts.")]
    private float music;

    public AudioClip AmbientTrack => _ambientTrack;
    public AudioClip ChaseTrack => _chaseTrack;
    public AudioMixer AudioMixer => _audioMixer;
    public AudioClip FirstSpotSound => _firstSpotSound;
    public AdvanceRange RandomNoisesRate => _randomNoisesRate;
    public AudioClip[] RandomNoiseSounds => _randomNoiseSounds;
    public float RandomNoiseDistance => _randomNoiseDistance;
    public AudioClip WinSound => _winSound;
    public AudioClip LevelUpSound => _levelUpSound;

    /// <summary>
    /// Sends both stored levels through the setters, which write them to the mixer and store the
    /// same values back.
    /// </summary>
    public override void RuntimeInit ()
    {
        SetSFX(SFX);
        SetMusic(music);
    }

    public void SetSFX(float value)
    {
        SetAudioMixerGroupVolume(MIXER_GROUP_SFX, value);

        SFX = value;
    }

    public void SetMusic(float value)
    {
        SetAudioMixerGroupVolume(MIXER_GROUP_MUSIC, value);

        music = value;
    }

    private void SetAudioMixerGroupVolume(string groupName, float value)
    {
        // Mathf.Lerp clamps value to 0–1, so 0 gives -80 dB, 0.5 gives -30 dB and 1 gives 20 dB.
        float db = Mathf.Lerp(-80f, 20f, value);

        // This builds "SFXVolume" or "MusicVolume", so the mixer asset must expose parameters with
        // exactly these names.
        _audioMixer.SetFloat($"{groupName}Volume", db);
    }

    public AudioClip GetRandomNoise()
    {
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to
        // Length-1 can be chosen; an empty array yields null.
        return _randomNoiseSounds.Length > 0 ? _randomNoiseSounds[UnityEngine.Random.Range(0,_randomNoiseSounds.Length)] : null;
    }
}
