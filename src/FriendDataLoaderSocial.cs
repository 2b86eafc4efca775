/*
 * Fills the shared friends dictionary from the Google Play Games friends-only, all-time
 * leaderboard. Once the local user is authenticated, it requests scores and waits for the callback
 * by checking a flag each frame. It then loads profiles for the user ids found and writes one
 * FriendData for each profile that has a score. The callbacks only set local variables, and the
 * coroutine does the remaining work on later frames.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class FriendDataLoaderSocial : IFriendDataLoader {
    
    public override bool CanLoad() {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// All platform calls go through the Play Games instance rather than Unity's default Social
    /// platform.
    /// </summary>
    ISocialPlatform Social {
        get { return PlayGamesPlatform.Instance; }
    }

    string LeaderboardId {
        get { return "YOUR_LEADERBOARD_ID"; }
    }
    
    protected override IEnumerator Load() {
        while (!CanLoad()) {
            yield return null;
        }
        Debug.Log("FriendDataLoaderSocial: load friend scores");
        
        ILeaderboard leaderboard = Social.CreateLeaderboard();
        leaderboard.id = LeaderboardId;
        leaderboard.timeScope = TimeScope.AllTime;
        leaderboard.userScope = UserScope.FriendsOnly;
        
        // The callback sets both values, and the loop below yields until isDone is true.
        bool isDone = false;
        bool result = false;
        leaderboard.LoadScores((bool success) => { isDone = true; result = success;});
        while (!isDone) {
            yield return null;
        }
        
        if (!result) {
            Debug.LogError("FriendDataLoaderSocial: Can't load scores " + leaderboard.id);
            yield break;
        }
        
        // ToDictionary throws if two scores share a user id.
        Dictionary<string, IScore> scores = leaderboard.scores.ToDictionary(a => a.userID);

        IUserProfile[] users = null;
        // users stays null until the callback runs, so the loop below waits for it. An empty array
        // also ends the wait.
        Social.LoadUsers(scores.Keys.ToArray(), (IUserProfile[] a) => { users = a; });
        while (users == null) {
            yield return null;
        }
        foreach (IUserProfile user in users) {
            if (scores.ContainsKey(user.id)) {
                // Each matched entry is replaced by a new object, so any icon loaded earlier for
                // that id is not kept.
                friends[user.id] = new FriendData {
                    name = user.userName,
                    icon = user.image,
                    score = (int)scores[user.id].value,
                };
            }
        }
        Debug.Log("FriendDataLoaderSocial: after loading friend data count " + FriendsCount);
    }
}
