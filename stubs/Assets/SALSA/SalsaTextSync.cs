// Stand-in for the SALSA TextSync add-on: lip-syncs a text without audio.
using System;
using UnityEngine;

namespace CrazyMinnow.SALSA.TextSync
{
    public class TextSyncPlayer
    {
        const float SecondsPerWord = 0.3f;
        float end;
        public string Text { get; private set; } = "";
        public bool IsPlaying { get { return Time.time < end; } }

        public void Translate(string text) { Text = text ?? ""; }

        public void Play()
        {
            var words = Text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Engine.Say("lip-sync: " + string.Join(" ", words));
            end = Time.time + words.Length * SecondsPerWord;
        }

        public void Stop() { end = Time.time; }
    }

    public class SalsaTextSync : MonoBehaviour
    {
        public readonly TextSyncPlayer player = new TextSyncPlayer();

        public void SendToSalsaTextSync(string key, string text, bool loopEnabled, int loopLimitCount, object callbackRef,
            string gestureTrigger, string symbolMap, string cadence)
        {
            player.Stop();
            player.Translate(text);
            player.Play();
        }
    }
}
