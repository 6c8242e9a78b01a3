namespace CyviRa.ExperienceSystem
{
    /// <summary>
    /// A reward earned at a level: which entry of the reward asset (id in its normal or special
    /// list) and how much of it.
    /// </summary>
    [System.Serializable]
    public class RewardInfo
    {
        public int level;
        public int id;
        public bool special;
        public int amount;
    }
}
