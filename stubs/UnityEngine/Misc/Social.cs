// Stand-in for Unity's Social (UnityEngine): hands each call to the active social platform (the
// Play Games stand-in sets it); with none, nothing happens and a callback gets false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            if (Active != null) Active.ReportScore(score, board, callback);
            else if (callback != null) callback(false);
        }

        public static void ShowAchievementsUI() {
            if (Active != null) Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI() {
            if (Active != null) Active.ShowLeaderboardUI();
        }
    }
}
