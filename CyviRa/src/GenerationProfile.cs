using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using CyviRa.Utilities;

/// <summary>
/// The levels played one after another: each level's scene, its index in the save's progress and
/// the experience it gives when first beaten.
/// </summary>
[CreateAssetMenu(menuName = "Generation/Profile")]
public class GenerationProfile : ScriptableObject
{
    [Serializable]
    public class Configuration
    {
        public string sceneName;
        public int levelSaveSceneIndex;
        [Tooltip("Share of the experience still missing to the cap given when the level is first beaten")]
        public percentage expPercentage;
    }

    public Configuration[] configurations;

    /// <summary>
    /// The configuration of the level being played: the one whose scene is the active scene.
    /// </summary>
    public int levelIndex
    {
        get { return Array.FindIndex(configurations, c => c.sceneName == SceneManager.GetActiveScene().name); }
    }
}
