// Stand-in for Google Play Games' PlayGamesPlatform: sign-in stand-in. Authentication answers
// false; achievements, scores and leaderboards call back with failure; Activate makes it the
// platform behind UnityEngine.Social.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform s_Instance;
        private readonly PlayGamesLocalUser m_LocalUser = new PlayGamesLocalUser();

        private PlayGamesPlatform() { }

        public static PlayGamesPlatform Instance {
            get {
                if (s_Instance == null) s_Instance = new PlayGamesPlatform();
                return s_Instance;
            }
        }

        /// <summary>
        /// Ignored here; the real setter switches the plugin's debug logging.
        /// </summary>
        public static bool DebugLogEnabled { set { } }

        /// <summary>
        /// Ignores the configuration, which the real call builds the instance from.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { s_Instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate() {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return m_LocalUser; } }

        /// <summary>
        /// Fails at once without any sign-in screen, whatever silent is.
        /// </summary>
        public void Authenticate(Action<bool> callback, bool silent) { callback(false); }

        public bool IsAuthenticated() { return false; }

        public string GetUserId() { return ""; }

        public string GetUserDisplayName() { return ""; }

        public string GetUserImageUrl() { return null; }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { callback(new IUserProfile[0]); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            if (callback != null) callback(false);
        }

        public void ReportScore(long score, string board, Action<bool> callback) {
            if (callback != null) callback(false);
        }

        public ILeaderboard CreateLeaderboard() { return new PlayGamesLeaderboard(); }

        public void ShowAchievementsUI() { }

        public void ShowAchievementsUI(Action<UIStatus> callback) {
            if (callback != null) callback(UIStatus.NotAuthorized);
        }

        public void ShowLeaderboardUI() { }

        public void ShowLeaderboardUI(string leaderboardId) { }
    }
}
