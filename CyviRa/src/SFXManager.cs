/*
 * Keeps a pool of AudioSource channels cloned under this object from a template, and plays
 * one-shot clips on them in rotation. The positional overload first moves the chosen channel to
 * the given point.
 */
using UnityEngine;

public class SFXManager : MonoBehaviour
{
    private static SFXManager _instance;
    public static SFXManager Instance => _instance;

    [SerializeField] private AudioSource _sfxChannel = default;
    [SerializeField] private int _totalSfxChannels = default;
    private AudioSource[] _sfxChannels = default;
    private int _currentSfxChannel = default;

    void Awake()
    {
        // The most recently awakened instance becomes the static one.
        _instance = this;
    }

    void Start()
    {
        // The pool exists only after Start has run, so PlaySfx needs Start to have happened first.
        _sfxChannels = new AudioSource[_totalSfxChannels];

        for(int i = 0; i < _totalSfxChannels; i++)
        {
            var channel = Instantiate(_sfxChannel, transform.position, Quaternion.identity, transform);
            var source = channel.GetComponent<AudioSource>();

            if(source == null) 
            {
                Debug.LogWarning("No audio source was found in the sfx channel.");
                continue; 
            }
            _sfxChannels[i] = source;
        }
    }

    public void PlaySfx(AudioClip audio)
    {
        // A non-spatial play leaves the channel wherever an earlier positional play moved it.
        PlaySfx(audio, default, false);
    }

    public void PlaySfx(AudioClip audio, Vector3 point)
    {
        PlaySfx(audio, point, true);
    }
 
    private void PlaySfx(AudioClip audio, Vector3 point, bool spatial)
    {
        // The index wraps back to 0 after the last channel.
        if(_currentSfxChannel >= _totalSfxChannels)
            _currentSfxChannel = 0;

        // When the next channel in rotation is busy, the scan keeps the last idle channel it
        // finds; with channels 0 and 2 idle, it picks 2. If every channel is busy, the busy one
        // plays anyway and its one-shots overlap.
        if(_sfxChannels[_currentSfxChannel].isPlaying)
        {
            for (int i = 0; i < _totalSfxChannels; i++)
            {
                if(_sfxChannels[i].isPlaying) { continue; }

                _currentSfxChannel = i;
            }
        }

        if(spatial) _sfxChannels[_currentSfxChannel].transform.position = point;

        _sfxChannels[_currentSfxChannel].PlayOneShot(audio);
        _currentSfxChannel++;
    }
}
