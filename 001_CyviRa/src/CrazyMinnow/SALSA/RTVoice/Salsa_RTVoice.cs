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
		}

		public AudioSource audioSrc;

		public string speakText;

		public bool speak;
	}
}
