using System;
using System.Collections.Generic;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;

namespace CyviRa.Systems
{
    /// <summary>
    /// Turns what the Speaker says into subtitles: at each spoken word the line is marked at that word
    /// and onSubtitles is raised.
    /// </summary>
    public class SubtitlesManager : MonoSingleton<SubtitlesManager>
    {
        public delegate void d_subtitles(Wrapper wrapper);
        public static d_subtitles onSubtitles;

        private static readonly char[] _whitespace = { ' ', '\t', '\r', '\n' };

        private readonly List<string> _markedText = new List<string>();

        /// <summary>
        /// The line being spoken, once per word so far, each marked at its word; the last is the
        /// current one.
        /// </summary>
        public List<string> MarkedText { get { return _markedText; } }

        private void OnEnable()
        {
            Speaker.Instance.OnSpeakStart += OnSpeakStart;
            Speaker.Instance.OnSpeakCurrentWord += OnSpeakCurrentWord;
        }

        private void OnDisable()
        {
            Speaker.Instance.OnSpeakStart -= OnSpeakStart;
            Speaker.Instance.OnSpeakCurrentWord -= OnSpeakCurrentWord;
        }

        public string[] GetSpeechTextArray(string text)
        {
            return text.Split(_whitespace, StringSplitOptions.RemoveEmptyEntries);
        }

        private void OnSpeakStart(Wrapper wrapper)
        {
            _markedText.Clear();
        }

        private void OnSpeakCurrentWord(Wrapper wrapper, string[] speechTextArray, int wordIndex)
        {
            string[] words = (string[])speechTextArray.Clone();
            words[wordIndex] = "<b>" + words[wordIndex] + "</b>";
            _markedText.Add(string.Join(" ", words));

            onSubtitles?.Invoke(wrapper);
        }
    }
}
