/*
 * Holds the chase track on its AudioSource and starts or stops it on request; it also passes a
 * brightness value to the scene's ambient intensity.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicManager : MonoBehaviour
{
    private static MusicManager _instance;
    public static MusicManager Instance { get { return _instance; } }

    private AudioSource _audio;

    private void Awake()
    {
        // Set unconditionally, so the most recently awakened instance is the one reachable.
        _instance = this;

        _audio = GetComponent<AudioSource>();
    }

    private void Start()
    {
        _audio.clip = AudioSettings.Instance.ChaseTrack;
    }

    public void PlayTrack(bool chase)
    {
        // Plays only when silent, so repeated chase calls don't restart the track.
        if (chase)
        {
            if (!_audio.isPlaying)
                _audio.Play();
        }
        else
        {
            _audio.Stop();
        }
    }

    /// <summary>
    /// The look setting's luminosity sets the scene's brightness (its ambient light intensity).
    /// </summary>
    public void SetLuminosity(float luminosity)
    {
        RenderSettings.ambientIntensity = luminosity;
    }
}
