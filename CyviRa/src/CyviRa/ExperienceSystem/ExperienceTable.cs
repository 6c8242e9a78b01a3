using System.Collections.Generic;

namespace CyviRa.ExperienceSystem
{
    /// <summary>
    /// The experience each level needs and the rewards on the way, read from the game's ExpSystem.
    /// </summary>
    public static class ExperienceTable
    {
        public enum progressionType
        {
            Player
        }

        [System.Serializable]
        public class Level
        {
            public int experience;
        }

        public class Progression
        {
            /// <summary>
            /// Entry i is the experience that reaches level i + 1; the last one is the cap.
            /// </summary>
            public Level[] progression;

            private ExpSystem _expSystem;

            public Progression(ExpSystem expSystem)
            {
                _expSystem = expSystem;
                progression = new Level[expSystem.MaxLevel + 1];
                for (int i = 0; i < progression.Length; i++)
                    progression[i] = new Level { experience = expSystem.GetExperienceByLevel(i + 1) };
            }

            /// <summary>
            /// The rewards of the levels after level, up to newLevel or to the last level when null.
            /// </summary>
            public RewardInfo[] GetLevelUpRewards(int level, int? newLevel)
            {
                var rewards = new List<RewardInfo>();
                for (int i = level + 1; i <= (newLevel ?? _expSystem.MaxLevel); i++)
                {
                    RewardInfo reward = _expSystem.GetReward(i);
                    if (reward != null)
                        rewards.Add(reward);
                }
                return rewards.ToArray();
            }
        }

        public static Progression GetProgression(progressionType type)
        {
            return new Progression(GameplaySettings.Instance.ExpSystem);
        }
    }
}
