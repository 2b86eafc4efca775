// Stand-in for Unity's ILeaderboard (UnityEngine.SocialPlatforms): a leaderboard query and the
// scores it loads.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard
    {
        string id { get; set; }

        UserScope userScope { set; }

        TimeScope timeScope { set; }

        IScore[] scores { get; }

        void LoadScores(Action<bool> callback);
    }

    public enum UserScope { Global, FriendsOnly }

    public enum TimeScope { Today, Week, AllTime }
}
