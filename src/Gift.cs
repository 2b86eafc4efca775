/*
 * Free gift with a fixed reward of 100 donuts behind one persisted Cooldown; every other member
 * reads that cooldown, and NextReward restarts it from now.
 */
using System;

namespace Rewards
{
    /// <summary>
    /// Free gift: donuts once every four hours.
    /// </summary>
    public static class Gift
    {
        /// <summary>
        /// 4 × 3600 = 14400 seconds, four hours between gifts.
        /// </summary>
        const int CooldownSeconds = 4 * 3600;
        const int DonutsReward = 100;

        /// <summary>
        /// Built when Gift is first used; with nothing stored under its key, the gift counts as
        /// ready.
        /// </summary>
        static readonly Cooldown cooldown = new Cooldown("Rewards_Gift_start", CooldownSeconds);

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
