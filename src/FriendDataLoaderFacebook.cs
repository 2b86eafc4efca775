/*
 * Fills the shared friends dictionary from Facebook once the SDK is initialized and the user is
 * logged in. The coroutine checks once per frame until then, loads friend scores, and updates the
 * name and score for each id. It fetches a profile image only for entries that still have no icon,
 * one download at a time.
 */
using System.Collections;
using Facebook.Unity;
using UnityEngine;

public class FriendDataLoaderFacebook : IFriendDataLoader {

    public override bool CanLoad() {
        return FB.IsInitialized && FB.IsLoggedIn;
    }

    protected override IEnumerator Load() {
        // Yields one frame per check, so the coroutine keeps waiting for as long as there is no
        // login.
        while (!CanLoad()) {
            yield return null;
        }
        Debug.Log("FriendDataLoaderFacebook: load friend scores");
        
        FBFriendsScoreDataLoader fbFriendLoader = new FBFriendsScoreDataLoader();
        yield return fbFriendLoader.Load();

        foreach (FBUserScoreData fbFriend in fbFriendLoader.friendsData) {
            // Entries that already exist are updated in place, so an icon loaded earlier is reused
            // rather than downloaded again.
            if (!friends.ContainsKey(fbFriend.id)) {
                friends.Add(fbFriend.id, new FriendData());
            }
            friends[fbFriend.id].name = fbFriend.name;
            friends[fbFriend.id].score = (int)fbFriend.score;
            if (!friends[fbFriend.id].icon) {

                FBUserImageLoader fbImageLoader = new FBUserImageLoader();
                yield return fbImageLoader.Load(fbFriend.id);
                friends[fbFriend.id].icon = fbImageLoader.texture;
            }
        }
        Debug.Log("FriendDataLoaderFacebook: after loading friend data count " + FriendsCount);
    }
}
