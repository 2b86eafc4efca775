using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ProfileTests
    {
        [Fact]
        public void DonutsChangeAndTellWhoListens() {
            Play.ToMainScreen();
            var seen = new List<int>();
            Action<int> listener = seen.Add;
            PlayerProfile.OnChangeDonuts += listener;
            try {
                PlayerProfile.instance.ChangeDonuts(7, true);
                PlayerProfile.instance.ChangeDonuts(-2, false);
            } finally {
                PlayerProfile.OnChangeDonuts -= listener;
            }
            Assert.Equal(5, PlayerProfile.instance.Donuts);
            Assert.Equal(new[] { 7, -2 }, seen);
        }

        // The slot machine gives a new player one car; the others stay locked until unlocked, and
        // a random unlock only ever picks a locked car.
        [Fact]
        public void CarsUnlockOnceAndRandomUnlocksPickLockedCars() {
            Play.ToMainScreen();
            var profile = PlayerProfile.instance;
            var first = profile.SelectedCar;
            Assert.False(profile.IsCarLocked(first));
            Assert.True(profile.IsCarLocked("no such car"));
            Assert.Equal(1, profile.UnlockedCarCount);

            var unlocked = new List<string>();
            Action<string> listener = unlocked.Add;
            PlayerProfile.OnUnlockCar += listener;
            try {
                var second = profile.UnlockRandomCar(false);
                var third = profile.UnlockRandomCar(true);
                Assert.DoesNotContain(first, new[] { second, third });
                Assert.NotEqual(second, third);
                Assert.Null(profile.UnlockRandomCar(false));
                profile.UnlockCar(second, false);
                Assert.Equal(new[] { second, third }, unlocked);
                Assert.Equal(third, profile.LastUnlockedCar);
            } finally {
                PlayerProfile.OnUnlockCar -= listener;
            }
            Assert.Equal(3, profile.UnlockedCarCount);
            Assert.False(profile.ExistLockedCar);
        }

        [Fact]
        public void SavedValuesOutliveTheProgram() {
            var folder = Play.NewDataFolder();
            var host = Play.Start(folder);
            Assert.Null(PlayerProfile.instance.SelectedCar);
            Play.Do(host, "wait 1", "tap laterBtn", "tap NextButton");
            var car = PlayerProfile.instance.SelectedCar;
            PlayerProfile.instance.ChangeDonuts(42, false);
            PlayerProfile.instance.Music = false;
            host.Quit();

            Play.Start(folder);
            Assert.Equal(car, PlayerProfile.instance.SelectedCar);
            Assert.Equal(42, PlayerProfile.instance.Donuts);
            Assert.False(PlayerProfile.instance.Music);
            Assert.True(PlayerProfile.instance.Sound);
        }

        // A key or a text of either language gives the current language's text; other text
        // comes back as it was.
        [Fact]
        public void TextsFollowTheChosenLanguage() {
            Play.ToMainScreen();
            Assert.True(LocaleContainer.IsWorking);
            Assert.Equal("Yes", LocaleContainer.Process("dialog_yes"));
            Assert.Equal("Yes", LocaleContainer.Process("Да"));
            LocaleContainer.Instance.SelectLang(LocaleContainer.Lang.RU);
            Assert.Equal("Да", LocaleContainer.Process("Yes"));
            Assert.Equal("Да", LocaleContainer.Process(LocaleContainer.Process("dialog_yes")));
            Assert.Equal("Score {0} of {1}", LocaleContainer.Process("Score {0} of {1}"));
            Assert.Equal("", LocaleContainer.Process(""));
            Assert.Null(LocaleContainer.Process(null));
            Assert.Equal("Проехать дистанцию 0/500", PlayerQuestGift.instance.currentQuest.description + " " + PlayerQuestGift.instance.currentQuest.progressText);
        }

        // Driving the quest's distance completes it; its gift goes to the donuts and the next
        // quest waits for the quest timer.
        [Fact]
        public void QuestCompletesAndItsGiftIsCollected() {
            var host = Play.ToMainScreen();
            var gifts = PlayerQuestGift.instance;
            var quest = gifts.currentQuest;
            Assert.IsType<PlayerQuestDistance>(quest);
            Play.Do(host, "tap TapToPlayButton");
            // Shielded from the traffic, so the run lasts the quest's distance.
            GamePlay.playerCar.SetInvulnarability(60f);
            Play.Do(host, "wait 20");
            Assert.InRange(quest.progress, 150, 499);
            Assert.False(gifts.isEnableGift);
            Play.Do(host, "wait 30");
            Assert.True(quest.isComplete);
            Assert.True(gifts.isEnableGift);
            int before = PlayerProfile.instance.Donuts;
            gifts.Collect();
            Assert.Equal(before + Rewards.Quest.Donuts, PlayerProfile.instance.Donuts);
            Assert.False(gifts.isEnableGift);
            Assert.False(Rewards.Quest.IsRewardReady);
        }

        // A cooldown is ready at first, not after NextReward, and its time left never goes below
        // zero once the wait is over.
        [Fact]
        public void GiftCooldownRunsFromNextReward() {
            Play.ToMainScreen();
            Assert.True(Rewards.Gift.IsRewardReady);
            Assert.Equal(TimeSpan.Zero, Rewards.Gift.DeltaTime);
            Rewards.Gift.NextReward();
            Assert.False(Rewards.Gift.IsRewardReady);
            Assert.InRange(Rewards.Gift.DeltaTime.TotalHours, 3.99, 4.0);
            Assert.Matches(@"^0[34]:[0-5]\d:[0-5]\d$", Rewards.Gift.TimeToRewardNiceString);

            CachedKeyValueStorage.SetLong("Rewards_Gift_start", DateTime.UtcNow.AddDays(-2).ToBinary());
            Assert.True(Rewards.Gift.IsRewardReady);
            Assert.Equal(TimeSpan.Zero, Rewards.Gift.DeltaTime);
            Assert.Equal("00:00", Rewards.Gift.TimeToRewardNiceString);
            Rewards.Gift.NextReward();
            Assert.False(Rewards.Gift.IsRewardReady);
        }
    }
}
