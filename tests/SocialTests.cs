using System.Collections;
using System.Collections.Generic;
using System.IO;
using com.playGenesis.VkUnityPlugin;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        // Signed out, the friends leaderboard offers the Facebook log-in; the log-in, the platform
        // leaderboard and the invite all fail at once and leave it so, with no loading shown.
        [Fact]
        public void LeaderboardFromTheMainScreenStaysSignedOut() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "tap LeaderBoardButton");
            Assert.Contains("screen: Leaderboard", view);
            Assert.Contains("vkLoginButton", view);
            view = Play.Do(host, "tap vkLoginButton", "wait 1", "tap LeaderBoardSocialButton", "tap vkRequestFriendButton");
            Assert.Contains("screen: Leaderboard", view);
            Assert.Contains("vkLoginButton", view);
            Assert.DoesNotContain("Loading", view);
            Assert.DoesNotContain("retryButton", view);
            Assert.DoesNotContain("nameLabel", view);
            Assert.False(FB.IsLoggedIn);
        }

        // The Facebook log-in and invite of the options fail: the log-in stays, no profile shows.
        [Fact]
        public void FacebookFromTheOptionsStaysSignedOut() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "tap OptionsButton", "tap vkLoginButton", "wait 1", "tap vkInviteFriendsButton");
            Assert.Contains("screen: Options", view);
            Assert.Contains("vkLoginButton", view);
            Assert.DoesNotContain("vkLogoutButton", view);
            Assert.Null(SocialHelper.Get<SocialFacebook>().UserName());
        }

        // Google Play refuses the sign-in: the button stays, achievements stay hidden, and the
        // player is not kept as associated for a silent sign-in next time.
        [Fact]
        public void GooglePlaySignInFromTheOptionsIsRefused() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "tap OptionsButton", "tap signInGoogleBtn", "wait 0.5");
            Assert.Contains("signInGoogleBtn", view);
            Assert.DoesNotContain("achievementsBtn", view);
            Assert.False(SocialHelper.instance.isSignIn);
            Assert.False(SocialHelper.instance.associated);
            Assert.False(SocialHelper.instance.busy);
        }

        // The crash is shot; share shows the polaroid with the top score, writes the framed picture
        // as a PNG under Shots and hands the intent to Android.
        [Fact]
        public void CrashScreenshotIsSharedAsAPng() {
            var data = Play.NewDataFolder();
            var host = Play.ToMainScreen(data);
            Play.Do(host, "tap TapToPlayButton", "wait 2");
            Play.Crash(host);
            var view = Play.Do(host, "tap next", "wait 1");
            Assert.Contains("screen: ResultScreen", view);
            view = Play.Do(host, "tap ShareButton");
            var shots = Directory.GetFiles(Path.Combine(data, "Shots"), "*.png");
            Assert.Single(shots);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shots[0])[..4]);
            Assert.Contains("PolaroidFrame", view);
            Assert.Contains("scoreTxt \"" + PlayerProfile.instance.TopScore + "\"", view);
            Assert.Contains("shared: \"NEW HIGH SCORE!\" file://" + shots[0] + " as image/png", view);
            // Left open, the polaroid shows the next run's new best.
            var first = PlayerProfile.instance.TopScore;
            Play.Do(host, "tap restartBtn", "wait 1", "tap TapToPlayButton", "wait 6");
            Play.Crash(host);
            view = Play.Do(host, "tap next", "wait 1");
            Assert.Contains("PolaroidFrame", view);
            Assert.DoesNotContain("scoreTxt \"" + first + "\"", view);
            Assert.DoesNotContain("PolaroidFrame", Play.Do(host, "tap PolaroidFrame"));
        }

        // The won car's picture is shot from the screen and shared the same way.
        [Fact]
        public void NewCarIsSharedFromTheSlotMachine() {
            var data = Play.NewDataFolder();
            var host = Play.Start(data);
            var view = Play.Do(host, "wait 1", "tap laterBtn", "tap ShareNewCarButton");
            Assert.Contains("screen: SlotMashine", view);
            var shot = Assert.Single(Directory.GetFiles(Path.Combine(data, "Shots"), "*.png"));
            Assert.Contains("shared: \"NEW CAR!\" file://" + shot, view);
        }

        // The VK friends list fails to load: the loading ends in the retry state, and retry ends
        // there again.
        [Fact]
        public void VkFriendsScreenEndsInRetry() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "tap LeaderBoardButton", "tap VkFriendsButton", "wait 0.5");
            Assert.Contains("screen: AddFriend", view);
            Assert.Contains("retryButton", view);
            Assert.DoesNotContain("Loading", view);
            Assert.Contains("retryButton", Play.Do(host, "tap retryButton", "wait 0.5"));
        }

        // With a page of friends given by the test, a row's invite goes to the VK plug-in, which
        // answers with failure: the row keeps its blue background and drops its add button.
        [Fact]
        public void VkInviteFromAFriendRowEndsInFailure() {
            var host = Play.ToMainScreen();
            Play.Do(host, "tap LeaderBoardButton");
            VkApi.AnswerNextForTest("{\"response\":{\"count\":2,\"items\":[{\"id\":11,\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"photo_100\":\"a\"},{\"id\":12,\"first_name\":\"Bob\",\"last_name\":\"Ray\"}]}}");
            var view = Play.Do(host, "tap VkFriendsButton", "wait 0.5");
            Assert.Contains("nameLabel \"Ann Lee\", nameLabel \"Bob Ray\"", view);
            Assert.DoesNotContain("retryButton", view);
            Assert.Contains("addButton, addButton", view);
            view = Play.Do(host, "tap addButton", "wait 0.5");
            Assert.DoesNotContain("addButton, addButton", view);
            Assert.Contains(11L, VkFriendsListComponent.TryedInvitedPlayers);
            var row = ScreenController.instance.currentScreen.GetComponentsInChildren<VkFriendRequestItem>()[1];
            Assert.True(row.transform.Find("blueBackground").gameObject.activeSelf);
        }

        private class Graph : IGraphResult
        {
            public string Error { get; set; }
            public string RawResult { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
            public Texture2D Texture { get; set; }

            public static Graph Of(string json) {
                return new Graph { RawResult = json, ResultDictionary = (IDictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(json) };
            }
        }

        private class ScoresFeed : FBFriendsScoreDataLoader { public void Feed(IGraphResult r) { DefaultDelegate(r); } }
        private class FriendsFeed : FBFriendsDataLoader { public void Feed(IGraphResult r) { DefaultDelegate(r); } }
        private class UserFeed : FBUserDataLoader { public void Feed(IGraphResult r) { DefaultDelegate(r); } }

        // /app/scores comes in score order: the board numbers the rows in that order, and shows
        // the player's own place only when the player is among them (no token here: empty id).
        [Fact]
        public void FacebookScoresAreNumberedInOrderWithTheOwnPlace() {
            var host = Play.ToMainScreen();
            var scores = new ScoresFeed();
            scores.Feed(Graph.Of("{\"data\":[{\"score\":300,\"user\":{\"id\":\"7\",\"name\":\"Ann\"}},{\"score\":120,\"user\":{\"id\":\"8\",\"name\":\"Bob\"}}]}"));
            Assert.True(scores.isOk);
            Assert.Equal(new[] { "Ann", "Bob" }, scores.friendsData.ConvertAll(f => f.name));
            Assert.Equal(300L, scores.friendsData[0].score);
            Assert.False(scores.noFriends);

            Play.Do(host, "tap LeaderBoardButton");
            var board = ScreenController.instance.currentScreen.GetComponentInChildren<LeaderBoardVkBoard>(true);
            // As on the screen, the board shows when the load ends, before its users are set.
            board.gameObject.SetActive(true);
            board.SetUsers(scores.friendsData);
            var view = Play.Do(host, "look");
            Assert.Empty(Engine.exceptions);
            Assert.Contains("nameLabel \"1. Ann \", placeLabel \"1\", scoreLabel \"300\", nameLabel \"2. Bob \", placeLabel \"2\", scoreLabel \"120\"", view);
            Assert.DoesNotContain("userStats", view);

            scores.friendsData.Add(new FBUserScoreData { id = "", name = "Me", score = 50 });
            board.SetUsers(scores.friendsData);
            var own = board.transform.Find("userStats");
            Assert.Equal("3", own.Find("placeLabel").GetComponent<UILabel>().text);
            Assert.Equal("Me", own.Find("nameLabel").GetComponent<UILabel>().text);

            scores.friendsData.RemoveRange(0, 2);
            Assert.True(scores.noFriends);
        }

        // The friends list and the user read their shapes; an error answer is not parsed.
        [Fact]
        public void FacebookFriendsAndUserReadTheirShapes() {
            var friends = new FriendsFeed();
            friends.Feed(Graph.Of("{\"data\":[{\"id\":\"1\",\"name\":\"Ann\"},{\"id\":\"2\",\"name\":\"Bob\"}]}"));
            Assert.Equal(new[] { "1", "2" }, friends.friendsData.ConvertAll(f => f.id));
            var user = new UserFeed();
            user.Feed(Graph.Of("{\"id\":\"5\",\"name\":\"Cy\"}"));
            Assert.Equal("Cy", user.userData.name);
            var failed = new FriendsFeed();
            failed.Feed(new Graph { Error = "offline", RawResult = "{\"data\":[{\"id\":\"1\",\"name\":\"Ann\"}]}" });
            Assert.False(failed.isOk);
            Assert.Empty(failed.friendsData);
        }

        private static void Run(IEnumerator coroutine) {
            while (coroutine.MoveNext()) { }
        }

        // Each VK loader reads the response shape of its method; a wrong shape or a failed call
        // becomes its Error, a later load clears it, and the secure calls stop without a secure
        // token.
        [Fact]
        public void VkLoadersReadTheirShapes() {
            Play.Start(Play.NewDataFolder());
            var friends = new VkAppFriendsLoader();
            Run(friends.Load(VkRequestType.Request, 300, 0));
            VkApi.AnswerNextForTest("{\"response\":{\"count\":40,\"items\":[{\"id\":3,\"first_name\":\"Ann\",\"photo_100\":\"p\"}]}}");
            Run(friends.Load(VkRequestType.Request, 300, 0));
            Assert.Null(friends.Error);
            Assert.Equal(40, friends.TotalFriedsCount);
            Assert.Equal("p", friends.VkUserList[0].photo_100);

            var board = new VkAppLeaderboardLoader();
            Run(board.Load(VkLeaderBoardType.Score, false));
            VkApi.AnswerNextForTest("{\"response\":{\"count\":2,\"items\":[{\"user_id\":3,\"score\":90},{\"user_id\":4,\"score\":40}],\"profiles\":[{\"id\":3,\"first_name\":\"Ann\",\"last_name\":\"Lee\"},{\"id\":4,\"first_name\":\"Bob\"}]}}");
            Run(board.Load(VkLeaderBoardType.Score, false));
            Assert.Null(board.Error);
            Assert.Equal(new long[] { 3, 4 }, board.UserWithLevelList.ConvertAll(u => u.Id));
            Assert.Equal("Lee", board.UserWithLevelList[0].LastName);
            Assert.Equal(90, board.UserWithLevelList[0].Score);
            Assert.Equal(-1, board.UserWithLevelList[1].Level);

            var users = new VkUsersLoader();
            VkApi.AnswerNextForTest("{\"response\":[{\"id\":3,\"photo_200\":\"big\"}]}");
            Run(users.Load(new[] { "3" }));
            Assert.Equal("big", users.VkUserList[0].photo_200);

            var groups = new VkGroupsInfoLoader();
            VkApi.AnswerNextForTest("{\"response\":[{\"id\":9,\"name\":\"Cops\"}]}");
            Run(groups.Load(new[] { "9" }));
            Assert.Equal("Cops", groups.VkGroupList[0].name);

            var join = new VkGroupJoinLoader();
            VkApi.AnswerNextForTest("{\"response\":1}");
            Run(join.Join("9"));
            Assert.True(join.Success);

            var score = new VkUserScoreLoader();
            VkApi.AnswerNextForTest("{\"response\":{\"id\":3,\"score\":77}}");
            Run(score.Load("3"));
            Assert.Equal(77, score.UserWithLevel.Score);

            var wrong = new VkAppFriendsLoader();
            VkApi.AnswerNextForTest("{\"response\":[]}");
            Run(wrong.Load(VkRequestType.Invite, 300, 0));
            Assert.NotNull(wrong.Error);
            var failed = new VkUsersLoader();
            Run(failed.Load());
            Assert.NotNull(failed.Error);
            var send = new VkSendScoreLoader();
            Run(send.Send("3", 500));
            Assert.Equal("can't load secure token", send.Error);
        }
    }
}
