// Stand-in for the SALSA TextSync add-on: lip-syncs a text without audio.
using System;
using UnityEngine;

namespace CrazyMinnow.SALSA.TextSync
{
    public class TextSyncPlayer
    {
        public string Text { get; private set; } = "";
        public bool IsPlaying { get; private set; }

        public void Translate(string text) { Text = text ?? ""; }

        public void Play()
        {
            Engine.Say("lip-sync: " + string.Join(" ", Text.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)));
            IsPlaying = true;
        }

        public void Stop() { IsPlaying = false; }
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
