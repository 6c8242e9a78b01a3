/*
 * Turns the speak flag into one RTVoice utterance of speakText played through audioSrc.
 */
using CrazyMinnow.SALSA;
using Crosstales.RTVoice;
using Crosstales.RTVoice.Model;
using UnityEngine;

namespace CrazyMinnow.SALSA.RTVoice
{
	[AddComponentMenu("Crazy Minnow Studio/SALSA/LipSync/RTVoice (Salsa_RTVoice)")]
	public class Salsa_RTVoice : MonoBehaviour
	{
		private void Awake()
		{
		}

		private void LateUpdate()
		{
			if (speak)
			{
				// Cleared before speaking so that each time the flag is set, only one utterance is
				// started.
				speak = false;
				Speaker.Instance.Speak(speakText, audioSrc);
			}
		}

		public AudioSource audioSrc;

		public string speakText;

		public bool speak;
	}
}
