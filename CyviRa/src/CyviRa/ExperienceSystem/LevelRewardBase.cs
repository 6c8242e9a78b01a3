/*
 * Holds two designer-filled reward lists, normal and special, and draws one entry at random from
 * the requested list. The drawn position is passed back too, so callers can tell which reward was
 * picked.
 */
using UnityEngine;

namespace CyviRa.ExperienceSystem
{
    [CreateAssetMenu(menuName = "Experience/Reward")]
    public class LevelRewardBase : ScriptableObject
    {
        [SerializeField] protected RewardData[] _normalRewards;
        [SerializeField] protected RewardData[] _specialRewards;

        public RewardData[] NormalRewards { get { return _normalRewards; } }
        public RewardData[] SpecialRewards { get { return _specialRewards; } }
        public RewardData GetNormalReward(out int index)
        { return GetRewardData(ref _normalRewards, out index); }
        public RewardData GetSpecialReward(out int index)
        { return GetRewardData(ref _specialRewards, out index); }
        private RewardData GetRewardData(ref RewardData[] rewards, out int index)
        {
            // An empty list gives no reward.
            if (rewards.Length == 0)
            {
                index = -1;
                return null;
            }
            // Integer Random.Range excludes its upper bound, so with three rewards the index is 0,
            // 1 or 2 and always in range.
            index = Random.Range(0, rewards.Length);
            return rewards[index];
        }
    }
}
