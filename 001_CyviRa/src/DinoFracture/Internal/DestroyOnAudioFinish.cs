using DinoFracture.Internal;
using UnityEngine;

namespace DinoFracture.Internal
{
	/// <summary>
	/// RequireComponent makes Unity add an AudioSource with this component and refuse to remove it
	/// while this component is attached.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class DestroyOnAudioFinish : MonoBehaviour
	{
		private void Start()
		{
		}

		private void Update()
		{
		}

		private AudioSource _source;
	}
}
