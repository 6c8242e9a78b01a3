using System.Collections.Generic;
using CyviRa.ExperienceSystem;

namespace CyviRa.SaveSystem
{
    /// <summary>
    /// Everything the game keeps between sessions: progress through the levels, experience, level-ups
    /// and the rewards earned.
    /// </summary>
    [System.Serializable]
    public class SaveFile
    {
        [System.Serializable]
        public class Stats
        {
            public int playerHealth;
            public GameManager.LevelUpInfo[] levelUps;
            public GameManager.LevelUpInfo[] doubleRewardLevelUps;
        }

        public Stats stats = new Stats();

        /// <summary>
        /// One past the save index of the last level beaten.
        /// </summary>
        public int currentLevel;
        public int playerExp;
        public GameManager.LevelUpInfo playerLevelUp = new GameManager.LevelUpInfo();
        public List<RewardInfo> rewards = new List<RewardInfo>();
    }
}
