/*
 * Exercises PlayerProfile and the gift cooldown in Rewards directly, after Play.ToMainScreen has
 * set up a new player. Listeners are added to static events and removed in finally so they do not
 * outlive the test.
 */
using System;
using System.Collections.Generic;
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
            // A new player starts at zero, so 7 then -2 leaves 5. The listener receives each
            // change, not the balance.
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
            // A name the profile does not know counts as locked.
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
                // Here the library has three cars, so after two random unlocks none is left and
                // the call returns null.
                Assert.Null(profile.UnlockRandomCar(false));
                // Unlocking an owned car again raises no event and leaves LastUnlockedCar at the
                // third car.
                profile.UnlockCar(second, false);
                Assert.Equal(new[] { second, third }, unlocked);
                Assert.Equal(third, profile.LastUnlockedCar);
            } finally {
                PlayerProfile.OnUnlockCar -= listener;
            }
            Assert.Equal(3, profile.UnlockedCarCount);
            Assert.False(profile.ExistLockedCar);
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
            // A fresh cooldown waits four hours, just under by the time the calls take, so the
            // string shows 03 or 04 hours.
            Assert.InRange(Rewards.Gift.DeltaTime.TotalHours, 3.99, 4.0);
            Assert.Matches(@"^0[34]:[0-5]\d:[0-5]\d$", Rewards.Gift.TimeToRewardNiceString);

            // Back-dating the stored start by two days ends the wait. Time left clamps to zero and
            // the string falls back to minutes and seconds.
            CachedKeyValueStorage.SetLong("Rewards_Gift_start", DateTime.UtcNow.AddDays(-2).ToBinary());
            Assert.True(Rewards.Gift.IsRewardReady);
            Assert.Equal(TimeSpan.Zero, Rewards.Gift.DeltaTime);
            Assert.Equal("00:00", Rewards.Gift.TimeToRewardNiceString);
            Rewards.Gift.NextReward();
            Assert.False(Rewards.Gift.IsRewardReady);
        }
    }
}
