/*
 * Fills the shared friends dictionary from VK. Once the SDK is ready and the user is logged in, it
 * loads the score leaderboard and builds a temporary map from each user id string to a name and
 * score. It then loads those users' details to get their photo URLs. A failure at either load logs
 * an error and ends the coroutine. Existing entries get an updated name and score, while a photo
 * is downloaded only for a new entry or one whose icon CheckIcon rejects for that URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.playGenesis.VkUnityPlugin;
using System;
 
public class FriendDataLoaderVK : IFriendDataLoader {        
    public override bool CanLoad() {
        return VkApi.VkApiInstance && VkApi.IsInited && VkApi.VkApiInstance.IsUserLoggedIn;
    }
    
    protected override IEnumerator Load() {
        while (!CanLoad()) {
            yield return null;
        }

        Debug.Log("LoadFriendsFromVK: load friend scores");
        VkAppLeaderboardLoader leaderboardLoader = new VkAppLeaderboardLoader();
        yield return leaderboardLoader.Load(VkLeaderBoardType.Score, false);
        if (!string.IsNullOrEmpty(leaderboardLoader.Error)) {
            Debug.LogError (string.Format("LoadFriendsFromVK: {0}",leaderboardLoader.Error));
            yield break;
        }
        // Keyed by the id as a string so the keys match those of the friends dictionary.
        Dictionary<string, FriendData> users = new Dictionary<string, FriendData>();

        foreach (VkUserWithLevel data in leaderboardLoader.UserWithLevelList) {
            // If the same id appears in a later row, that row overwrites the earlier one.
            users[data.Id.ToString()] = new FriendData {
                name = string.Format("{0} {1}", data.FirstName, data.LastName),
                score = data.Score,
            };
        }
        
        VkUsersLoader usersLoader = new VkUsersLoader();
        yield return usersLoader.Load(users.Keys);
        if (!string.IsNullOrEmpty(usersLoader.Error)) {
            Debug.LogError(string.Format("Error leaderboard: {0}", usersLoader.Error));
            yield break;
        }
        
        foreach (VKUser vkUser in usersLoader.VkUserList) {
            string id = vkUser.id.ToString();
            if (!users.ContainsKey(id)) {
                Debug.LogError(string.Format("Can't find user with id {0}, skip loading photo", vkUser.id));
                continue;
            }

            FriendData user = users[id];

            // Updates the existing entry in place and keeps its current icon.
            if (friends.ContainsKey(id)) {
                friends[id].name = user.name;
                friends[id].score = user.score;
            }

            if (!String.IsNullOrEmpty(vkUser.photo_200)) {
                // A new id, or an id whose stored icon fails CheckIcon for this URL, gets a fresh
                // download.
                if (!friends.ContainsKey(id) || !friends[id].CheckIcon(vkUser.photo_200)) {
                    var www = new WWW(vkUser.photo_200);
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error)) {
                        Debug.LogError("Error load photo: " + www.error);
                    } else {
                        user.iconUrl = vkUser.photo_200;
                        user.icon = www.texture;
                        // New ids enter friends only here, so a user with no photo URL or a failed
                        // download is never added.
                        friends[id] = user;
                    } 
                }
            }
        }
        Debug.Log("LoadFriendsFromVK: after loading friend data count " + FriendsCount);
    }
}
