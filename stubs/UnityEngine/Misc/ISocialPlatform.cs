// Stand-in for Unity's ISocialPlatform (UnityEngine.SocialPlatforms): what a social platform
// (the Play Games stand-in) provides behind UnityEngine.Social.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);

        void ReportScore(long score, string board, Action<bool> callback);

        ILeaderboard CreateLeaderboard();

        void ShowAchievementsUI();

        void ShowLeaderboardUI();
    }
}
