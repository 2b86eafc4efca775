using UnityEngine;
using Xunit;

namespace Tests
{
    public class RunTests
    {
        private static Host.GameHost Running() {
            var host = Play.ToMainScreen();
            Play.Do(host, "tap TapToPlayButton");
            return host;
        }

        [Fact]
        public void TapStartsTheRunAndTheHudCountsTheScore() {
            var host = Running();
            var view = Play.Do(host, "wait 3");
            Assert.Contains("screen: GameplayScreen", view);
            Assert.True(GamePlay.score > 20);
            Assert.Contains("_labelScore \"" + GamePlay.score + "\"", view);
        }

        [Fact]
        public void SwipesChangeLaneButNotPastTheRoadEdge() {
            var host = Running();
            Play.Do(host, "swipe left", "swipe left", "swipe left", "wait 1");
            Assert.Equal(0, GamePlay.playerCar.CurrentLaneIndex);
            Assert.Equal(-2 * Road.instance.LaneWidth, GamePlay.playerCar.transform.position.x, 2);
        }

        // Boost speeds the car up; three brakes in a row bring the penalty car, which rams it.
        [Fact]
        public void BoostSpeedsUpAndRepeatedBrakingBringsThePenaltyCar() {
            var host = Running();
            Play.Do(host, "wait 1");
            float cruise = GamePlay.playerCar.SpeedInKmH;
            Play.Do(host, "swipe up", "wait 0.5");
            Assert.True(GamePlay.playerCar.SpeedInKmH > cruise + 5f);
            Play.Do(host, "wait 1", "swipe down", "swipe down", "swipe down");
            var penalty = TrafficGenerator.instance.activeTrafficList.Find(t => t.isPenaltyCar);
            Assert.NotNull(penalty);
            Assert.True(penalty.transform.position.z < GamePlay.playerCar.transform.position.z);
            Play.Do(host, "wait 1");
            Assert.Equal(GamePlay.State.PlayingTrafficAccidentEffect, GamePlay.state);
        }

        // The player steers into the lane of the next donut ahead; each pickup counts up the
        // donut label.
        [Fact]
        public void DonutsOnTheRoadArePickedUp() {
            var host = Running();
            for (int i = 0; i < 120 && PlayerProfile.instance.Donuts < 3 && GamePlay.state == GamePlay.State.PlayingGame; i++) {
                var car = GamePlay.playerCar;
                Collectible next = null;
                foreach (var c in Object.FindObjectsOfType<Collectible>()) {
                    float ahead = c.transform.position.z - car.transform.position.z;
                    if (ahead > 5f && ahead < 60f && (next == null || c.transform.position.z < next.transform.position.z)) next = c;
                }
                int lane = next == null ? car.CurrentLaneIndex : Mathf.RoundToInt(next.transform.position.x / Road.instance.LaneWidth) + 2;
                Play.Do(host, lane < car.CurrentLaneIndex ? "swipe left" : lane > car.CurrentLaneIndex ? "swipe right" : "wait 0.5");
            }
            Assert.True(PlayerProfile.instance.Donuts >= 3);
            var view = Play.Do(host, "wait 3");
            var count = System.Text.RegularExpressions.Regex.Match(view, "donutsCountTxt \"(\\d+)\"").Groups[1].Value;
            Assert.Contains("donuts " + count + " |", view);
        }

        [Fact]
        public void TrafficComesAheadAndIsRemovedBehind() {
            var host = Running();
            Play.Do(host, "wait 10");
            var list = TrafficGenerator.instance.activeTrafficList;
            float z = GamePlay.playerCar.transform.position.z;
            Assert.Contains(list, t => t.transform.position.z > z + 50f);
            Assert.DoesNotContain(list, t => t.transform.position.z < z - 31f);
        }

        [Fact]
        public void OpponentComesWithItsSirenAndDropsDonuts() {
            var host = Running();
            Assert.Null(Object.FindObjectOfType<Opponent>());
            Play.Do(host, "wait 12");
            var opponent = Object.FindObjectOfType<Opponent>();
            Assert.NotNull(opponent);
            Assert.True(opponent.transform.position.z > GamePlay.playerCar.transform.position.z);
            Assert.True(GamePlay.playerCar.siren);
            Play.Do(host, "wait 8");
            Assert.Contains(Object.FindObjectsOfType<Collectible>(), c => c.transform.position.z > GamePlay.playerCar.transform.position.z);
        }

        // A crash into traffic ends the run on the best screen; next shows the result, and
        // restart brings back the main screen with the same car.
        [Fact]
        public void CrashEndsTheRunThenResultAndRestart() {
            var host = Running();
            var car = PlayerProfile.instance.SelectedCar;
            for (int i = 0; i < 60 && GamePlay.state == GamePlay.State.PlayingGame; i++) Play.Do(host, i % 2 == 0 ? "swipe left" : "swipe right", "wait 1");
            var view = Play.Do(host, "wait 6");
            int score = GamePlay.score;
            Assert.Equal(GamePlay.State.WaitingRestart, GamePlay.state);
            Assert.Contains("screen: BestScreen", view);
            Assert.Equal(score, PlayerProfile.instance.TopScore);

            view = Play.Do(host, "tap next");
            Assert.Contains("screen: ResultScreen", view);
            Assert.Contains("scoreTxt \"" + score + "\"", view);
            view = Play.Do(host, "tap restartBtn", "wait 0.5");
            Assert.Contains("screen: MainScreen", view);
            Assert.Equal(GamePlay.State.WaitingPlayingGame, GamePlay.state);
            Assert.Equal(car, GamePlay.playerCar.name.Replace("(Clone)", ""));
            Assert.Equal(0, GamePlay.score);
        }

        // A screen button opens its screen; the back widget and the back key return to the
        // screen that opened it.
        [Fact]
        public void ScreenButtonsOpenScreensAndBackReturns() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "tap OptionsButton");
            Assert.Contains("screen: Options", view);
            Assert.Contains("WidgetBackButton", view);
            Assert.Contains("screen: MainScreen", Play.Do(host, "tap _button"));
            Play.Do(host, "tap GarageButton");
            Assert.Contains("screen: MainScreen", Play.Do(host, "key escape"));
        }

        [Fact]
        public void LosingFocusPausesTheRunAndTheCountdownResumesIt() {
            var host = Running();
            Play.Do(host, "wait 1", "focus off");
            int score = GamePlay.score;
            var view = Play.Do(host, "wait 2", "focus on");
            Assert.Contains("(paused)", view);
            Assert.Equal(score, GamePlay.score);
            Play.Do(host, "tap button", "wait 2");
            Assert.True(GamePlay.isPaused);
            Play.Do(host, "wait 2");
            Assert.False(GamePlay.isPaused);
            Play.Do(host, "wait 1");
            Assert.True(GamePlay.score > score);
        }
    }
}
