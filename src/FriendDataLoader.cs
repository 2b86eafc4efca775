/*
 * Picks a random friend record for gameplay from the friend lists kept by a set of platform
 * loaders. On Start it applies the current game state once and then follows every state change. In
 * an allowed state every loader is started, and in any other state every loader is stopped.
 * Queries read only the first loader that currently holds friends, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendDataLoader : SingletonMonoBehaviour<FriendDataLoader> {

    /// <summary>
    /// Game states in which the loaders run. The list is serialized, so it can be changed in the
    /// Inspector.
    /// </summary>
    [SerializeField] private List<GamePlay.State> allowStates = new List<GamePlay.State>() {
        GamePlay.State.WaitingPlayingGame, GamePlay.State.WaitingRestart,
    };

    /// <summary>
    /// Order matters here. GetFriendDataByDistance uses the earliest loader with a non-zero
    /// FriendsCount, so the Facebook loader wins when both have friends.
    /// </summary>
    List<IFriendDataLoader> loaders = new List<IFriendDataLoader>
    {
        new FriendDataLoaderFacebook(),
        new FriendDataLoaderSocial(),
    };

    void Start() {
        LoadFriendsData(GamePlay.state);
        GamePlay.OnChangeState += LoadFriendsData;
    }

    void LoadFriendsData(GamePlay.State state) {
        // Does nothing outside play mode.
        if (!Application.isPlaying) {
            return;
        }
        bool inState = allowStates.Contains(state);
        if (inState) {
            loaders.ForEach(a => {
                    a.Start();
                });
        } else {
            loaders.ForEach(a => {
                    a.Stop();
                });
        }
    }

    /// <summary>
    /// Filters by the half-open range [min, max), so with min 10 and max 20 a friend at distance 20
    /// is excluded. Returns null when no loader has friends or when no friend matches.
    /// </summary>
    public FriendData GetFriendDataByDistance(float min, float max, bool needImage = true) {
        IFriendDataLoader avalible = loaders.Find(a => a.FriendsCount > 0);
        if (avalible == null) {
            return null;
        }
        List<FriendData> friends = new List<FriendData>();
        foreach (FriendData friend in avalible.FriendsData) {
            // When needImage is set, friends without an icon are skipped.
            if (needImage && !friend.icon) {
                continue;
            }
            if (friend.distance >= min && friend.distance < max) {
                friends.Add(friend);
            }
        }
        if (friends.Count > 0) {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // 0..Count-1.
            return friends[Random.Range(0, friends.Count)];
        }

        return null;
    }
}
