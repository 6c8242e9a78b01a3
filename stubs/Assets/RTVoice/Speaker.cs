// Stand-in for the RT-Voice asset's Speaker: speech is printed and paced word by word over game time.
using System;
using System.Collections.Generic;
using System.Linq;
using Crosstales.RTVoice.Model;
using Crosstales.RTVoice.Model.Event;
using UnityEngine;

namespace Crosstales.RTVoice
{
    public class Speaker : MonoBehaviour
    {
        const float SecondsPerWord = 0.3f;
        static readonly char[] Whitespace = { ' ', '\t', '\r', '\n' };

        class Utterance
        {
            public Wrapper wrapper;
            public AudioSource source;
            public float rate;
        }

        static Speaker instance;

        public static Speaker Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("[Speaker]");
                    instance = go.AddComponent<Speaker>();
                    DontDestroyOnLoad(go);
                }
                return instance;
            }
        }

        public event SpeakStart OnSpeakStart;
        public event SpeakCurrentWord OnSpeakCurrentWord;
        public event SpeakComplete OnSpeakComplete;

        /// <summary>
        /// A fixed list of four voices in this stub; RT-Voice fills Voices from the voices the
        /// system or speech provider offers.
        /// </summary>
        public List<Voice> Voices { get; } = new List<Voice>
        {
            new Voice("standin_en-gb-f1", "Amelia", "en-GB"),
            new Voice("standin_en-gb-m1", "Oliver", "en-GB"),
            new Voice("standin_en-us-f1", "Emma", "en-US"),
            new Voice("standin_en-us-m1", "Jacob", "en-US"),
        };

        public Voice Voice { get { return Voices.FirstOrDefault(); } }

        readonly Queue<Utterance> queue = new Queue<Utterance>();
        Utterance current;
        string[] words;
        int nextWord;
        float elapsed;

        void Awake()
        {
            if (instance == null) instance = this;
        }

        public List<Voice> VoicesForCulture(string culture)
        {
            if (string.IsNullOrEmpty(culture)) return Voices.ToList();
            return Voices.Where(v => v.Culture.StartsWith(culture.Replace('_', '-'), StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Pitch, volume, outputFile and forceSSML go unused in this stub, and nothing is voiced;
        /// RT-Voice applies them to the generated speech and can write it to outputFile.
        /// </summary>
        public string Speak(string text, AudioSource source = null, Voice voice = null, bool speakImmediately = true,
            float rate = 1f, float pitch = 1f, float volume = 1f, string outputFile = "", bool forceSSML = true)
        {
            var wrapper = Wrap(text, voice);
            if (!speakImmediately && source != null)
            {
                source.clip = SpeechClip(Duration(wrapper.Text, rate));
                return wrapper.Uid;
            }
            queue.Enqueue(new Utterance { wrapper = wrapper, source = source, rate = rate });
            return wrapper.Uid;
        }

        public string SpeakNative(string text, Voice voice = null, float rate = 1f, float pitch = 1f, float volume = 1f, bool forceSSML = true)
        {
            return Speak(text, null, voice, true, rate, pitch, volume, "", forceSSML);
        }

        public void Silence()
        {
            queue.Clear();
            if (current != null) Finish();
        }

        Wrapper Wrap(string text, Voice voice)
        {
            text = text ?? "";
            var type = text.TrimStart().StartsWith("<speak", StringComparison.OrdinalIgnoreCase) ? Wrapper.ContentType.SSML : Wrapper.ContentType.TTS;
            return new Wrapper { Text = text, Type = type, Voice = voice ?? Voice };
        }

        static float Duration(string text, float rate)
        {
            return text.Split(Whitespace, StringSplitOptions.RemoveEmptyEntries).Length * SecondsPerWord / Mathf.Max(rate, 0.01f);
        }

        static AudioClip SpeechClip(float length)
        {
            return Engine.Set((AudioClip)Resources.Placeholder(typeof(AudioClip), "speech"), "_length", length);
        }

        void Update()
        {
            if (current == null)
            {
                if (queue.Count == 0) return;
                Begin(queue.Dequeue());
            }
            else elapsed += Time.deltaTime;
            float interval = SecondsPerWord / Mathf.Max(current.rate, 0.01f);
            for (; current != null && nextWord < words.Length && elapsed >= nextWord * interval; nextWord++)
                OnSpeakCurrentWord?.Invoke(current.wrapper, words, nextWord);
            if (current != null && nextWord >= words.Length && elapsed >= words.Length * interval) Finish();
        }

        void Begin(Utterance u)
        {
            current = u;
            words = u.wrapper.Text.Split(Whitespace, StringSplitOptions.RemoveEmptyEntries);
            nextWord = 0;
            elapsed = 0f;
            Engine.Say("speech: " + string.Join(" ", words));
            if (u.source != null)
            {
                u.source.clip = SpeechClip(Duration(u.wrapper.Text, u.rate));
                u.source.Play();
            }
            OnSpeakStart?.Invoke(u.wrapper);
        }

        void Finish()
        {
            var u = current;
            current = null;
            if (u.source != null) u.source.Stop();
            OnSpeakComplete?.Invoke(u.wrapper);
        }
    }
}
