// Stand-in for Unity's audio (clips, sources, the listener and mixers): nothing is heard, sounds played
// and mixer changes are printed, and a source plays for its clip's length in game time.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>
        /// A plain serialized number, 1 second unless set; Unity takes a clip's length from its
        /// audio data.
        /// </summary>
        [SerializeField] float _length = 1f;

        public float length { get { return _length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        bool _playing;
        float _startedAt, _oneShotsUntil = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        float Duration(AudioClip c) { return c.length / Mathf.Max(Mathf.Abs(pitch), 1e-4f); }

        bool ClipPlaying { get { return _playing && clip != null && (loop || Time.time < _startedAt + Duration(clip)); } }

        public bool isPlaying { get { return isActiveAndEnabled && (ClipPlaying || Time.time < _oneShotsUntil); } }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (!CanPlay() || clip == null) return;
            _playing = true;
            _startedAt = Time.time;
            Engine.Say($"sound: {clip.name}");
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !CanPlay()) return;
            _oneShotsUntil = Mathf.Max(_oneShotsUntil, Time.time + Duration(clip));
            Engine.Say($"sound: {clip.name}");
        }

        public void Stop()
        {
            _playing = false;
            _oneShotsUntil = float.NegativeInfinity;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        static float _volume = 1f;

        public static float volume
        {
            get { return _volume; }
            set
            {
                _volume = value;
                Engine.Say($"listener volume {value}");
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true returned, and GetFloat finds only names set here; Unity
        /// returns false for names the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            Engine.Say($"mixer {name} = {value} dB");
            return true;
        }

        public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }

        internal override Object CloneAsset()
        {
            var copy = new AudioMixer();
            foreach (var pair in _values) copy._values[pair.Key] = pair.Value;
            return copy;
        }
    }

    public class AudioMixerSnapshot : Object { }
}
