// Part of the Google Play Games stand-in: a leaderboard query; loading its scores fails (none).
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    internal class PlayGamesLeaderboard : ILeaderboard
    {
        public string id { get; set; }
        public UserScope userScope { set { } }
        public TimeScope timeScope { set { } }
        public IScore[] scores { get { return new IScore[0]; } }

        public void LoadScores(Action<bool> callback) { callback(false); }
    }
}
