/*
 * Speaks speakText with the native voice when the speak flag is set and keeps the returned uid. It
 * then drives the TextSync player word by word from the speaker's current-word events that match
 * that uid. The event subscription lasts only while the component is enabled.
 */
using CrazyMinnow.SALSA;
using CrazyMinnow.SALSA.TextSync;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using UnityEngine;

namespace CrazyMinnow.SALSA.RTVoice
{
	/// <summary>
	/// AddComponentMenu lists this under the given path in the Add Component menu.
	/// </summary>
	[AddComponentMenu("Crazy Minnow Studio/SALSA/LipSync/Salsa_RTVoice_Native_iOS")]
	public class Salsa_RTVoice_Native_iOS : MonoBehaviour
	{
		private void Awake()
		{
		}

		private void Start()
		{
		}

		private void OnEnable()
		{
			Speaker.Instance.OnSpeakCurrentWord += Speaker_OnSpeakCurrentWord;
		}

		private void OnDisable()
		{
			Speaker.Instance.OnSpeakCurrentWord -= Speaker_OnSpeakCurrentWord;
		}

		private void Speaker_OnSpeakCurrentWord(Wrapper wrapper, string[] speechTextArray, int wordIndex)
		{
			// Events from other utterances are ignored, and until the first SpeakNative call uid
			// is null.
			if (wrapper.Uid != uid)
				return;
			// Stopping first restarts the player for each new word instead of running one word
			// into the next.
			textSync.player.Stop();
			textSync.player.Translate(speechTextArray[wordIndex]);
			textSync.player.Play();
		}

		private void LateUpdate()
		{
			if (speak)
			{
				speak = false;
				uid = Speaker.Instance.SpeakNative(speakText);
			}
		}

		public SalsaTextSync textSync;

		public string speakText;

		public bool speak;

		public bool usePreferredSalsaSettings;

		private Salsa salsa;

		private string uid;
	}
}
