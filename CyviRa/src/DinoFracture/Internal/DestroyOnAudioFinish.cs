/*
 * Destroys its game object once the attached AudioSource stops playing.
 */
using DinoFracture.Internal;
using UnityEngine;

namespace DinoFracture.Internal
{
	[RequireComponent(typeof(AudioSource))]
	public class DestroyOnAudioFinish : MonoBehaviour
	{
		private void Start()
		{
			_source = GetComponent<AudioSource>();
		}

		private void Update()
		{
			// This also fires on the first frame if the source never started.
			if (!_source.isPlaying)
				Destroy(gameObject);
		}

		private AudioSource _source;
	}
}
