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
        [Tooltip("Highest level a player can reach")]
        [SerializeField] private int _maxLevel;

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
        public LevelRewardBase RewardSystem { get { return _rewardSystem; } }
        public int MaxLevel { get { return _maxLevel; } }
        /// <summary>
        /// Returns the new total experience. The level reached and the experience left over are
        /// written through the two ref parameters, so callers must pass variables.
        /// </summary>
        public int GainExperience(int startingExp, int earnedExp, ref int newLevel, ref int remainderExp)
        {
            int exp = startingExp + earnedExp;
            newLevel = GetLevelByExperience(exp);
            remainderExp = exp - GetExperienceByLevel(newLevel);
            return exp;
        }
        /// <summary>
        /// Every _specialRewardFrequency-th level gives a special reward, the others a normal one;
        /// null when the reward asset has none of that kind.
        /// </summary>
        public RewardInfo GetReward(int newLevel)
        {
            bool special = _specialRewardFrequency > 0 && newLevel % _specialRewardFrequency == 0;
            int index;
            RewardData data = special ? _rewardSystem.GetSpecialReward(out index) : _rewardSystem.GetNormalReward(out index);
            if (data == null)
                return null;
            return new RewardInfo { level = newLevel, id = index, special = special, amount = _rewardValuePerLevel * newLevel };
        }
        /// <summary>
        /// Gets amount of experience by the level;
        /// </summary>
        public int GetExperienceByLevel(int level)
        {
            // Each level needs _expPerLevel plus a part that grows with the levels before it.
            float exp = 0;
            for (int i = 0; i < level; i++)
                exp += _expPerLevel + _expMultiplierPerLevel * Mathf.Pow(i, _expPowerPerLevel);
            return Mathf.RoundToInt(exp);
        }
        /// <summary>
        /// Gets level by experience;
        /// </summary>
        public int GetLevelByExperience(int exp)
        {
            int level = 0;
            while (level < _maxLevel && exp >= GetExperienceByLevel(level + 1))
                level++;
            return level;
        }
    }
}
