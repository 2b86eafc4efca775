/*
 * Drives a game host through text commands such as "tap", "wait", "focus off" and "notification
 * tap", then checks the returned view text and the shared singletons (PlayerProfile,
 * PlayerQuestGift, PlayerRateUs and others) once a run has ended. Most tests start from
 * OnResultScreen and change profile or reward state from code, then wait a frame so the result
 * screen's single universal button refreshes its caption. Together they pin down the order in
 * which that button picks a reward kind, the donuts each reward gives, the video timeout and the
 * reminders scheduled when focus is lost.
 */
using Xunit;

namespace Tests
{
    public class AfterRunTests
    {
        // A new player's first run ended by the penalty car, past the best screen.
        private static Host.GameHost OnResultScreen(int sessionsBefore = 0) {
            // The session count is set after the menu is reached and before play is tapped, so the
            // run adds to it; a first run from 0 leaves it at 1.
            var host = Play.ToMainScreen();
            PlayerProfile.instance.playedSessions = sessionsBefore;
            Play.Do(host, "tap TapToPlayButton", "wait 1");
            Play.Crash(host);
            // A first run is always the best, so the best screen comes first and "tap next" moves
            // past it.
            Assert.Contains("screen: ResultScreen", Play.Do(host, "tap next"));
            return host;
        }

        private static string Caption(string view) {
            // Adds 9, the length of `caption "`, to skip the prefix, and reads up to the next
            // quote; so `caption "Free gift"` gives Free gift.
            var at = view.IndexOf("caption \"") + 9;
            return view.Substring(at, view.IndexOf('"', at) - at);
        }

        private static string Buttons(string view) {
            // Reads the view's third line (index 2) as the row of visible buttons, so restartBtn
            // is looked for in that row only and not anywhere else in the view.
            return view.Split('\n')[2];
        }

        [Fact]
        public void ResultScreenShowsTheScoreTheBestTheStatusLinesAndOneButton() {
            var host = OnResultScreen();
            var view = Play.Do(host, "look");
            // With a single run, the score and the best are the same number.
            Assert.Contains("scoreTxt \"" + GamePlay.score + "\"", view);
            Assert.Contains("topScoreTxt \"BEST " + GamePlay.score + "\"", view);
            // The goal is 500 donuts and a new player has none; after the 100-donut gift this
            // reads 400.
            Assert.Contains("collectDonutsTxt \"500 donuts more to win a car\"", view);
            Assert.DoesNotContain("freeGiftTimerTxt", view);
            Assert.DoesNotContain("earnDonutsTxt", view);
            Assert.Equal("Free gift", Caption(view));
            Assert.Contains("buttons: universalBtn", view);
        }

        [Fact]
        public void FreeGiftIsCountedUpThenItsTimerShows() {
            var host = OnResultScreen();
            Assert.Contains("screen: FreeGifts", Play.Do(host, "tap universalBtn"));
            // The gift screen first shows the gift's 100 donuts, and then counts them into the
            // total.
            Assert.Contains("giftDonutsTxt \"100\"", Play.Do(host, "tap touchAreaGetGift"));
            var view = Play.Do(host, "wait 2");
            Assert.DoesNotContain("giftDonutsTxt \"100\"", view);
            Assert.Equal(100, PlayerProfile.instance.Donuts);
            // After about 6 s the game is back on the result screen. The next free gift is almost
            // four hours away, so the caption moves on to the video.
            view = Play.Do(host, "wait 4");
            Assert.Contains("screen: ResultScreen", view);
            Assert.Contains("freeGiftTimerTxt \"Free gift in 03:59:5", view);
            Assert.Contains("collectDonutsTxt \"400 donuts more", view);
            Assert.Equal("Watch a video", Caption(view));
        }

        // Tapping once the donuts fly lands them at once, and the screen closes sooner.
        [Fact]
        public void TappingDuringTheGiftAnimationSkipsIt() {
            var host = OnResultScreen();
            // At 0.7 s the donuts are already credited, so the skip below only shortens the
            // animation.
            Play.Do(host, "tap universalBtn", "tap touchAreaGetGift", "wait 0.7");
            Assert.Equal(100, PlayerProfile.instance.Donuts);
            Assert.Contains("screen: FreeGifts", Play.Do(host, "tap touchAreaStopAnimation"));
            // The screen closes within 0.9 s instead of the full 6 s, and the total stays at 100,
            // so skipping adds no donuts a second time.
            Assert.Contains("screen: ResultScreen", Play.Do(host, "wait 0.9"));
            Assert.Equal(100, PlayerProfile.instance.Donuts);
        }

        [Fact]
        public void QuestRewardIsCollectedFromTheResultScreen() {
            var host = OnResultScreen();
            // Completing the quest from code makes Quest reward win over Free gift one frame
            // later.
            PlayerQuestGift.instance.NotifyComplete(PlayerQuestGift.instance.currentQuest);
            Assert.Equal("Quest reward", Caption(Play.Do(host, "wait 0.1")));
            Play.Do(host, "tap universalBtn", "tap touchAreaGetGift");
            var view = Play.Do(host, "wait 6");
            Assert.Contains("screen: ResultScreen", view);
            // The total goes from 0 to 150. The quest gift is then disabled, so the untouched free
            // gift is first again.
            Assert.Equal(150, PlayerProfile.instance.Donuts);
            Assert.False(PlayerQuestGift.instance.isEnableGift);
            Assert.Equal("Free gift", Caption(view));
        }

        // No network has a video: the button opens the "no video" screen, and back returns.
        [Fact]
        public void VideoButtonWithNoVideoOpensTheNoVideoScreen() {
            var host = OnResultScreen();
            // Moving the gift on to its next reward leaves the video as the first enabled kind.
            Rewards.Gift.NextReward();
            Assert.Equal("Watch a video", Caption(Play.Do(host, "wait 0.1")));
            var view = Play.Do(host, "tap universalBtn");
            Assert.Contains("screen: NoVideo", view);
            Assert.Contains("noVideoTxt", view);
            Assert.Contains("screen: ResultScreen", Play.Do(host, "key escape"));
            Assert.True(PlayerRewardVideo.instance.isEnableGift);
            // Backing out of the no-video screen gives nothing and keeps the video reward on
            // offer.
            Assert.Equal(0, PlayerProfile.instance.Donuts);
        }

        // Asked for a video anyway, the manager looks for one for 2 s, then gives the reward only
        // when a full video is not required.
        [Fact]
        public void RewardedVideoTimesOutAfterTwoSeconds() {
            var host = Play.ToMainScreen();
            bool? full = null, any = null;
            // The second argument asks for a full video. With none available, the callback stays
            // unset at 1.5 s and gets false by 2.5 s, after the 2 s search ends.
            RewardedVideoManager.Show(r => full = r, true);
            Play.Do(host, "wait 1.5");
            Assert.Null(full);
            Play.Do(host, "wait 1");
            Assert.False(full);
            // The same 2 s search without a full-video requirement gets true.
            RewardedVideoManager.Show(r => any = r, false);
            Play.Do(host, "wait 2.5");
            Assert.True(any);
        }

        [Fact]
        public void RateUsOpensTheStorePageOnce() {
            // Two earlier sessions plus this run make three. With the gift moved on, Rate us comes
            // ahead of the video.
            var host = OnResultScreen(2);
            Rewards.Gift.NextReward();
            Assert.Equal("Rate us", Caption(Play.Do(host, "wait 0.1")));
            var view = Play.Do(host, "tap universalBtn");
            // After rating, the caption falls back to Watch a video, so the button is not offered
            // again.
            Assert.Contains("opened url: market://details?id=com.example.roadgame", view);
            Assert.True(PlayerRateUs.instance.isRated);
            Assert.Equal("Watch a video", Caption(view));
        }

        // The universal button shows the first enabled kind in the enum's order; the prize button
        // brings a tutorial hand, with a fake restart button, the first two times.
        [Fact]
        public void UniversalButtonShowsTheFirstEnabledKind() {
            var host = OnResultScreen(3);
            var profile = PlayerProfile.instance;
            var quests = PlayerQuestGift.instance;
            quests.NotifyComplete(quests.currentQuest);
            // Together with the completed quest, 500 donuts reach the car goal, which outranks
            // everything else.
            profile.ChangeDonuts(500, true);
            var view = Play.Do(host, "wait 0.1");
            Assert.Equal("Win a car!", Caption(view));
            Assert.Contains("fakeRestartBtn \"Restart\"", view);
            // While the prize caption shows, the tutorial's fake restart takes the place of the
            // real one.
            Assert.DoesNotContain("restartBtn", Buttons(view));
            // Dropping below 500 hides the prize, so the quest reward and the real restart button
            // return.
            profile.ChangeDonuts(-500, true);
            Assert.Equal("Quest reward", Caption(Play.Do(host, "wait 0.1")));
            Assert.Contains("restartBtn", Buttons(Play.Do(host, "look")));
            quests.Collect();
            // Collecting the quest and removing 150 donuts drops Quest reward and falls back to
            // the free gift.
            profile.ChangeDonuts(-150, true);
            Assert.Equal("Free gift", Caption(Play.Do(host, "wait 0.1")));
            Rewards.Gift.NextReward();
            Assert.Equal("Rate us", Caption(Play.Do(host, "wait 0.1")));
            PlayerRateUs.instance.isRated = true;
            // Order seen: Win a car, Quest reward, Free gift, Rate us, Watch a video, Donuts for a
            // car.
            Assert.Equal("Watch a video", Caption(Play.Do(host, "wait 0.1")));
            Rewards.Video.NextReward();
            view = Play.Do(host, "wait 0.1");
            Assert.Equal("Donuts for a car", Caption(view));
            Assert.DoesNotContain("earnDonutsTxt", view);
            // The last kind's tap stays on the result screen.
            Assert.Contains("screen: ResultScreen", Play.Do(host, "tap universalBtn"));
        }

        [Fact]
        public void PrizeTutorialCountsOnlyTappedShowings() {
            var host = OnResultScreen();
            PlayerProfile.instance.ChangeDonuts(500, true);
            Assert.Contains("fakeRestartBtn", Play.Do(host, "wait 0.1"));
            // Only showing the tutorial does not increase its stored counter.
            Assert.Equal(0, CachedKeyValueStorage.GetInt("ResultTutorialBtn_WinPrize"));
            Assert.Contains("screen: SlotMashine", Play.Do(host, "tap universalBtn"));
            // Tapping through to the slot screen counts one showing.
            Assert.Equal(1, CachedKeyValueStorage.GetInt("ResultTutorialBtn_WinPrize"));
        }

        [Fact]
        public void RemindersAreScheduledWhenTheGameLosesFocusAndCancelledWhenItComesBack() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "focus off");
            // Losing focus schedules the gift reminder in 1 day and the repeating cops reminder in
            // 3 days, every 7 days. Regaining focus clears the list.
            Assert.Contains("A free gift is waiting for you (in 1.00:00:00)", view);
            Assert.Contains("The cops miss you. Back on the road? (in 3.00:00:00, every 7.00:00:00)", view);
            Assert.DoesNotContain("Your free gift is ready!", view);
            Assert.DoesNotContain("notifications:", Play.Do(host, "focus on"));
            Rewards.Gift.NextReward();
            // Once the gift is moved on, its reminder changes to "ready" at the end of the 4-hour
            // gift timer.
            Assert.Contains("1) Road Game: Your free gift is ready! (in 03:59:59", Play.Do(host, "focus off"));
            // A number with no reminder behind it is refused, and the refusal text is returned
            // directly.
            Assert.Equal("no notification 9", host.Execute("notification tap 9"));
        }

        // A tapped reminder brings the game back and opens its screen; after the gift the game
        // returns to where it was.
        [Fact]
        public void TappedGiftReminderOpensTheGiftScreen() {
            var host = Play.ToMainScreen();
            Play.Do(host, "focus off");
            var view = Play.Do(host, "notification tap 1");
            // The tapped reminder opens the gift screen straight away, and the pending reminders
            // are cleared.
            Assert.Contains("screen: FreeGifts", view);
            Assert.DoesNotContain("notifications:", view);
            Play.Do(host, "tap touchAreaGetGift");
            view = Play.Do(host, "wait 6");
            Assert.Contains("screen: MainScreen", view);
            Assert.Equal(100, PlayerProfile.instance.Donuts);
            // After the gift the game returns to the menu, and no run is started.
            Assert.False(GamePlaySession.used);
        }

        [Fact]
        public void TappedVideoReminderOpensTheVideoPathOfTheResultScreen() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "focus off");
            Assert.Contains("2) Road Game: Donuts for a video are waiting", view);
            // Reminder 2 is the video one. With no video available, tapping it lands on the
            // no-video screen.
            Assert.Contains("screen: NoVideo", Play.Do(host, "notification tap 2"));
        }

        // Reminders tapped during a run wait for its end, and the later tap replaces the earlier:
        // only the video path opens, and a gift taken afterwards returns to the result screen.
        [Fact]
        public void ALaterReminderTapReplacesTheDetourWaitingForTheRunToEnd() {
            var host = Play.ToMainScreen();
            // Both reminders are tapped while the run is still going; neither opens anything until
            // the crash.
            Play.Do(host, "tap TapToPlayButton", "wait 2", "focus off", "notification tap 1", "focus off", "notification tap 2", "tap button", "wait 4");
            Assert.Contains("screen: NoVideo", Play.Crash(host));
            Assert.Contains("screen: ResultScreen", Play.Do(host, "key escape"));
            Play.Do(host, "tap universalBtn", "tap touchAreaGetGift");
            Assert.Contains("screen: ResultScreen", Play.Do(host, "wait 6"));
        }
    }
}
