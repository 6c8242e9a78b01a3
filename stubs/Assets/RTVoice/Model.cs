// Stand-in for the RT-Voice asset's model: voices, spoken texts and the speech event signatures.
using System;

namespace Crosstales.RTVoice.Model
{
    public class Voice
    {
        public string Id { get; }
        public string Name { get; }
        public string Culture { get; }

        public Voice(string id, string name, string culture)
        {
            Id = id;
            Name = name;
            Culture = culture;
        }
    }

    public class Wrapper
    {
        public enum ContentType { TTS, SSML }

        public string Uid { get; } = Guid.NewGuid().ToString();
        public string Text { get; set; }
        public ContentType Type { get; set; }
        public Voice Voice { get; set; }
    }
}

namespace Crosstales.RTVoice.Model.Event
{
    public delegate void SpeakStart(Wrapper wrapper);
    public delegate void SpeakCurrentWord(Wrapper wrapper, string[] speechTextArray, int wordIndex);
    public delegate void SpeakComplete(Wrapper wrapper);
}
