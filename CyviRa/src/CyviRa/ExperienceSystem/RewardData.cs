using UnityEngine;

namespace CyviRa.ExperienceSystem
{
    /// <summary>
    /// One reward a level-up can give, as listed in a LevelRewardBase asset.
    /// </summary>
    [System.Serializable]
    public class RewardData
    {
        public Sprite icon;
    }
}
