using System;

namespace Rewards
{
    /// <summary>
    /// Quest reward: donuts for a completed quest. The next quest waits one hour after the reward
    /// is collected.
    /// </summary>
    public static class Quest
    {
        const int CooldownSeconds = 3600;
        const int DonutsReward = 150;

        static readonly Cooldown cooldown = new Cooldown("Rewards_Quest_start", CooldownSeconds);

        public static bool IsRewardReady
        {
            get { return cooldown.IsReady; }
        }

        public static TimeSpan DeltaTime
        {
            get { return cooldown.DeltaTime; }
        }

        public static int Donuts
        {
            get { return DonutsReward; }
        }

        /// <summary>
        /// Restarts the cooldown from now.
        /// </summary>
        public static void NextReward()
        {
            cooldown.Restart();
        }

        public static string TimeToRewardNiceString
        {
            get { return cooldown.NiceString; }
        }
    }
}
