using System;

namespace Rewards
{
    /// <summary>
    /// A persisted cooldown. The start is stored as DateTime.ToBinary under its key; nothing stored
    /// means ready, so every reward is ready on the first run.
    /// </summary>
    public class Cooldown
    {
        readonly string _key;
        readonly int _seconds;

        public Cooldown(string key, int seconds)
        {
            _key = key;
            _seconds = seconds;
        }

        /// <summary>
        /// Time left, never below zero.
        /// </summary>
        public TimeSpan DeltaTime
        {
            get
            {
                long start = CachedKeyValueStorage.GetLong(_key);
                if (start == 0)
                {
                    return TimeSpan.Zero;
                }
                var left = TimeSpan.FromSeconds(_seconds) - DateTime.UtcNow.Subtract(DateTime.FromBinary(start));
                return left > TimeSpan.Zero ? left : TimeSpan.Zero;
            }
        }

        public bool IsReady
        {
            get { return DeltaTime <= TimeSpan.Zero; }
        }

        public void Restart()
        {
            CachedKeyValueStorage.SetLong(_key, DateTime.UtcNow.ToBinary());
        }

        /// <summary>
        /// "hh:mm:ss", or "mm:ss" when under an hour.
        /// </summary>
        public string NiceString
        {
            get
            {
                var time = DeltaTime;
                if (time.TotalHours >= 1)
                {
                    return String.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
                }
                return String.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
            }
        }
    }
}
