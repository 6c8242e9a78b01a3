using UnityEngine;

/// <summary>
/// The level scene's settings for the game manager: whether its lamps start on and the profile of
/// levels it belongs to.
/// </summary>
public class LevelLoadGenerated : MonoBehaviour
{
    private static LevelLoadGenerated _levelLoadGenerated;

    /// <summary>
    /// The one in the loaded level, found on first use so it is there whichever object wakes first.
    /// </summary>
    public static LevelLoadGenerated levelLoadGenerated
    {
        get
        {
            if (_levelLoadGenerated == null)
                _levelLoadGenerated = FindObjectOfType<LevelLoadGenerated>();
            return _levelLoadGenerated;
        }
    }

    [SerializeField]
    private bool _environmentLampsOn;

    public GenerationProfile profile;

    public bool EnvironmentLampsOn { get { return _environmentLampsOn; } }
}
