using System;

namespace Rewards
{
    /// <summary>
    /// Rewarded video: donuts for a watched video, at most once every thirty minutes.
    /// </summary>
    public static class Video
    {
        const int CooldownSeconds = 30 * 60;
        const int DonutsReward = 50;

        static readonly Cooldown cooldown = new Cooldown("Rewards_Video_start", CooldownSeconds);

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
