using UnityEngine;

namespace CyviRa.ExperienceSystem
{
    [CreateAssetMenu(menuName = "Experience/Template")]
    public class ExpSystem : ScriptableObject
    {
        // Customizable
        [Tooltip("How much exp per level")]
        [SerializeField] private int _expPerLevel;
        /// <summary>
        /// This field and _expPowerPerLevel scale how much experience each level needs beyond
        /// _expPerLevel.
        /// </summary>
        [SerializeField] private float _expMultiplierPerLevel;
        [SerializeField] private float _expPowerPerLevel;

        [Space]
        [Header("Rewards")]
        [Tooltip("How much value per reward tier")]
        [SerializeField] private int _rewardValuePerLevel;

        /// <summary>
        /// Reward asset that rewards are drawn from.
        /// </summary>
        [SerializeField] private LevelRewardBase _rewardSystem;
        [Tooltip("Special reward interval")]
        [SerializeField] private int _specialRewardFrequency;
        public LevelRewardBase RewardSystem { get { return null; } }
        /// <summary>
        /// Returns the new total experience. The level reached and the experience left over are
        /// written through the two ref parameters, so callers must pass variables.
        /// </summary>
        public int GainExperience(int startingExp, int earnedExp, ref int newLevel, ref int remainderExp)
        { return 0; }
        public RewardInfo GetReward(int newLevel)
        { return null; }
        /// <summary>
        /// Gets amount of experience by the level;
        /// </summary>
        public int GetExperienceByLevel(int level)
        { return 0; }
        /// <summary>
        /// Gets level by experience;
        /// </summary>
        public int GetLevelByExperience(int exp)
        { return 0; }
    }
}
