using System;
using System.Collections.Generic;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FestTests
    {
        // A returning player's saved progress on a quest.
        private static void Progress(string quest, int value) { CachedKeyValueStorage.SetInt("PlayerQuest_progress_" + quest, value); }

        private static float Achievement(string id) {
            return Array.Find(UnityEngine.Object.FindObjectsOfType<Achiev>(), a => a.id == id).Progress();
        }

        private static GameHost StartWithFest(string fest, string window) {
            var host = new GameHost(new HostOptions { dataFolder = Play.NewDataFolder(), festDates = new Dictionary<string, string> { { fest, window } } });
            Play.Do(host, "wait 1", "tap laterBtn", "tap NextButton", "wait 0.5");
            return host;
        }

        private static string Days(int from, int to) {
            return DateTime.Now.AddDays(from).ToString("MM-dd") + ".." + DateTime.Now.AddDays(to).ToString("MM-dd");
        }

        // J27: the widget shows the current quest's progress on the menu and during the run, turns
        // to complete at the goal, and is hidden on screens without quest info.
        [Fact]
        public void QuestWidgetShowsTheRunsProgress() {
            var host = Play.ToMainScreen();
            Assert.Contains("quest: Progress \"Drive the distance 0/500\"", Play.Do(host, "look"));
            Progress("QuestDistance", 480);
            var view = Play.Do(host, "tap TapToPlayButton", "wait 1");
            var quest = PlayerQuestGift.instance.currentQuest;
            Assert.InRange(quest.progress, 481, 499);
            Assert.Contains("quest: Progress \"Drive the distance " + quest.progress + "/500\"", view);
            Assert.Contains("quest: Complete \"Drive the distance 500/500\"", Play.Do(host, "wait 2"));
            view = Play.Crash(host);
            Assert.Contains("screen: BestScreen", view);
            Assert.DoesNotContain("quest:", view);
        }

        // J33: after the run the quest-complete screen's button gives the gift's donuts and goes on
        // to the results, where the widget counts down to the next quest; that comes after the hour.
        [Fact]
        public void QuestCompleteScreenGivesItsDonuts() {
            var host = Play.ToMainScreen();
            Progress("QuestDistance", 490);
            Play.Do(host, "tap TapToPlayButton", "wait 2");
            Assert.True(PlayerQuestGift.instance.isEnableGift);
            Play.Crash(host);
            var view = Play.Do(host, "tap next");
            Assert.Contains("screen: QuestCompleteScreen", view);
            var icon = (UITexture)SceneBuilder.Get(ScreenController.instance.currentScreen, "questIcon");
            Assert.Equal("QuestDistance_big", icon.mainTexture.name);
            int before = PlayerProfile.instance.Donuts;
            view = Play.Do(host, "tap donutsBtn", "wait 3");
            Assert.Contains("screen: ResultScreen", view);
            Assert.Equal(before + Rewards.Quest.Donuts, PlayerProfile.instance.Donuts);
            Assert.False(PlayerQuestGift.instance.isEnableGift);
            Assert.Matches("quest: Timer \"Next quest in 59:[0-5][0-9]\"", view);

            CachedKeyValueStorage.SetLong("Rewards_Quest_start", DateTime.UtcNow.AddHours(-1).ToBinary());
            Assert.Contains("quest: Progress \"Change lanes 0/10\"", Play.Do(host, "wait 0.5"));
        }

        // J62: switching lanes completes the lane quest, which completes its achievement; the
        // completed achievements go to Google Play, which keeps them while the player is not signed
        // in, and Options offers no achievements button then.
        [Fact]
        public void AchievementsFollowTheQuestsAndWaitForGooglePlay() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "tap OptionsButton");
            Assert.Contains("screen: Options", view);
            Assert.DoesNotContain("achievementsBtn", view);
            Play.Do(host, "key escape");
            var gifts = PlayerQuestGift.instance;
            gifts.StartNewQuest(gifts.GetComponentInChildren<PlayerQuestMoveBySide>());
            Play.Do(host, "tap TapToPlayButton", "wait 1");
            for (int i = 0; i < 5; i++) Play.Do(host, "swipe left", "swipe right");
            view = Play.Do(host, "wait 1");
            Assert.Contains("quest: Complete \"Change lanes 10/10\"", view);
            Assert.Contains("achievements: ach_quest_lanes", view);
            var sent = (Dictionary<string, float>)SceneBuilder.Get(SocialHelper.instance, "achievementsData");
            Assert.Equal(new Dictionary<string, float> { { "ach_quest_lanes", 100 } }, sent);
            Assert.False(SocialHelper.instance.isSignIn);
        }

        // Counters add the donuts gained, never the spent; a quest's completion fills the counter of
        // its kind whose target is the quest's limit, and the last simple quest its own achievement;
        // cars unlock theirs.
        [Fact]
        public void AchievementCountersAddUpToTheirTargets() {
            Play.ToMainScreen();
            var profile = PlayerProfile.instance;
            var all = UnityEngine.Object.FindObjectOfType<AllAchievements>();
            profile.ChangeDonuts(60, true);
            profile.ChangeDonuts(-50, true);
            Assert.Equal(0.6f, Achievement("ach_donuts_100"), 3);
            profile.ChangeDonuts(40, true);
            Assert.Equal(1f, Achievement("ach_donuts_100"), 3);
            Assert.Equal(0.1f, Achievement("ach_donuts_1000"), 3);

            all.UnlockQuestDistance(1000);
            all.UnlockQuestTimer(60);
            Assert.Equal(0f, Achievement("ach_quest_distance"));
            Assert.Equal(1f, Achievement("ach_quest_time"));

            Assert.Equal(0f, Achievement("ach_all_quests"));
            foreach (var quest in PlayerQuestGift.instance.GetComponentsInChildren<PlayerQuest>()) Progress(quest.name, quest.limit);
            PlayerQuestGift.instance.NotifyComplete(PlayerQuestGift.instance.GetComponentInChildren<PlayerQuestMoveBySide>());
            Assert.Equal(1f, Achievement("ach_quest_lanes"));
            Assert.Equal(1f, Achievement("ach_all_quests"));

            profile.UnlockCar("london", true);
            Assert.Equal(1f, Achievement("ach_car_london"));
            Assert.Equal(0f, Achievement("ach_car_all"));
            profile.UnlockCar("tokyo", true);
            Assert.Equal(1f, Achievement("ach_car_all"));
        }

        // J53: in its window the fest shows its advert once the menu is up, sells its car and runs
        // its quest; completing the quest makes its car the next prize. The other fest stays away.
        [Fact]
        public void FestInItsWindowSellsItsCarAndRunsItsQuest() {
            var host = StartWithFest("FestXMas", Days(0, 1));
            var view = Play.Do(host, "look");
            Assert.Contains("screen: XMasAdvert", view);
            Assert.Contains("advertTxt \"Christmas! The Santa car is in the store\"", view);
            Assert.Null(FestHalloween.instance);

            view = Play.Do(host, "tap goBtn");
            for (int i = 0; i < 8 && !view.Contains("_carNameTxt \"Santa\""); i++) view = Play.Do(host, "swipe left", "wait 1");
            Assert.Contains("_buyCarButton", view);
            view = Play.Do(host, "swipe right", "wait 1");
            Assert.Contains("_carNameTxt \"Pumpkin\"", view);
            Assert.DoesNotContain("_buyCarButton", view);

            view = Play.Do(host, "key escape", "wait 0.5");
            Assert.Contains("quest: Progress \"Deliver the presents 0/300\"", view);
            Progress("QuestXMas", 295);
            Assert.Contains("quest: Complete \"Deliver the presents 300/300\"", Play.Do(host, "tap TapToPlayButton", "wait 2"));
            Assert.Equal("santa", PlayerPrize.needOpenCar);
            Assert.True(CachedKeyValueStorage.GetBool("FestXMasQuestComplete", false));
        }

        // The window: a fest whose dates leave today out removes itself at the start, and one whose
        // end passes while the game runs closes then, giving the quest back to the simple ones. A
        // date marked for next year takes the year after the current one.
        [Fact]
        public void FestWindowOpensOnlyBetweenItsDates() {
            var host = StartWithFest("FestHalloween", Days(1, 2));
            Assert.Null(FestHalloween.instance);
            var pumpkin = PlayerCarLibrary.instance.CarsPrefabs.Find(c => c.name == "pumpkin");
            Assert.False(pumpkin.canBuyInStore);
            Assert.IsType<PlayerQuestDistance>(PlayerQuestGift.instance.currentQuest);

            host = StartWithFest("FestHalloween", Days(0, 0));
            var fest = FestHalloween.instance;
            Assert.NotNull(fest);
            Assert.Equal("QuestHalloween", PlayerQuestGift.instance.currentQuest.name);
            pumpkin = PlayerCarLibrary.instance.CarsPrefabs.Find(c => c.name == "pumpkin");
            Assert.True(pumpkin.canBuyInStore);
            // its end comes: the start of today
            SceneBuilder.Set(fest, "endDate", new DateTimeSimple { month = DateTime.Now.Month, day = DateTime.Now.Day });
            Play.Do(host, "wait 0.5");
            Assert.Null(FestHalloween.instance);
            Assert.False(pumpkin.canBuyInStore);
            Assert.Equal("QuestDistance", PlayerQuestGift.instance.currentQuest.name);

            var date = new DateTimeSimple { nextYear = true, month = 1, day = 15, hour = 23, minute = 59, second = 59 };
            Assert.Equal(new DateTime(DateTime.Now.Year + 1, 1, 15, 23, 59, 59), date.dateTime);
        }
    }
}
