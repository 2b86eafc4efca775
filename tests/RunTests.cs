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

        // Nothing moves the car before the tap, however long the main screen waits.
        [Fact]
        public void TapStartsTheRunAndTheHudCountsTheScore() {
            var host = Play.ToMainScreen();
            float z = GamePlay.playerCar.transform.position.z;
            Play.Do(host, "wait 20");
            Assert.Equal(z, GamePlay.playerCar.transform.position.z);
            var view = Play.Do(host, "tap TapToPlayButton", "wait 3");
            Assert.Contains("screen: GameplayScreen", view);
            Assert.True(GamePlay.score > 20);
            Assert.Contains("_labelScore \"" + GamePlay.score + "\"", view);
        }

        // The lane quest counts the two lane changes, not the swipe past the edge.
        [Fact]
        public void SwipesChangeLaneButNotPastTheRoadEdge() {
            var host = Running();
            var quest = PlayerQuestGift.instance.GetComponentInChildren<PlayerQuestMoveBySide>();
            PlayerQuestGift.instance.StartNewQuest(quest);
            Play.Do(host, "swipe left", "swipe left", "swipe left", "wait 1");
            Assert.Equal(0, GamePlay.playerCar.CurrentLaneIndex);
            Assert.Equal(-2 * Road.instance.LaneWidth, GamePlay.playerCar.transform.position.x, 2);
            Assert.Equal(2, quest.progress);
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
            // The ram's sparks point along the contact's normal, away from the car behind.
            var sparks = (System.Collections.Generic.List<ParticleSystem>)Host.SceneBuilder.Get(ParticleManager.instance, "carSparksParticles");
            var before = sparks.FindAll(s => s.isPlaying);
            for (int i = 0; i < 50 && sparks.TrueForAll(s => !s.isPlaying || before.Contains(s)); i++) Play.Do(host, "wait 0.02");
            Assert.True(sparks.Find(s => s.isPlaying && !before.Contains(s)).transform.forward.z > 0.9f);
            Play.Do(host, "wait 1");
            Assert.Equal(GamePlay.State.PlayingTrafficAccidentEffect, GamePlay.state);
        }

        // The player steers into the lane of the next donut ahead; each pickup counts up the
        // donut label. A picked-up donut placed on the road again shows as the others do. The
        // car is kept shielded, so the traffic cannot end the run meanwhile.
        [Fact]
        public void DonutsOnTheRoadArePickedUp() {
            var host = Running();
            bool hidden = false;
            for (int i = 0; i < 120 && PlayerProfile.instance.Donuts < 3 && GamePlay.state == GamePlay.State.PlayingGame; i++) {
                var car = GamePlay.playerCar;
                car.SetInvulnarability(1f);
                Collectible next = null;
                foreach (var c in Object.FindObjectsOfType<Collectible>()) {
                    hidden |= c.GetComponent<Collider>().enabled && !c.GetComponent<MeshRenderer>().enabled;
                    float ahead = c.transform.position.z - car.transform.position.z;
                    if (ahead > 5f && ahead < 60f && (next == null || c.transform.position.z < next.transform.position.z)) next = c;
                }
                int lane = next == null ? car.CurrentLaneIndex : Mathf.RoundToInt(next.transform.position.x / Road.instance.LaneWidth) + 2;
                Play.Do(host, lane < car.CurrentLaneIndex ? "swipe left" : lane > car.CurrentLaneIndex ? "swipe right" : "wait 0.5");
            }
            Assert.True(PlayerProfile.instance.Donuts >= 3);
            Assert.False(hidden);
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
            // A slalom block asked for one car places one.
            var grids = (System.Collections.Generic.List<ITrafficSpawnGrid>)Host.SceneBuilder.Get(TrafficGenerator.instance, "spawnPatterns");
            var points = new System.Collections.Generic.List<TrafficSpawnPoint>();
            grids.Find(g => g is SlalomSpawnGrid).QueryPositions(1, points);
            Assert.Single(points);
        }

        // The opponent comes from behind with its siren; steering into it as it passes rams it for
        // its reward.
        [Fact]
        public void OpponentComesWithItsSirenAndIsRammedForDonuts() {
            var host = Running();
            Assert.Null(Object.FindObjectOfType<Opponent>());
            Play.Do(host, "wait 12");
            var opponent = Object.FindObjectOfType<Opponent>();
            Assert.NotNull(opponent);
            Assert.True(opponent.transform.position.z < GamePlay.playerCar.transform.position.z);
            Assert.True(GamePlay.playerCar.siren);
            int donuts = PlayerProfile.instance.Donuts;
            string view = null;
            for (int i = 0; i < 100 && opponent != null; i++) {
                var car = GamePlay.playerCar;
                int lane = opponent.GetComponent<CarController>().ClosestLane;
                view = Play.Do(host, lane < car.CurrentLaneIndex ? "swipe left" : lane > car.CurrentLaneIndex ? "swipe right" : "wait 0.1");
            }
            Assert.True(opponent == null);
            Assert.Contains("GamePersuitComplete", view);
            Assert.True(PlayerProfile.instance.Donuts >= donuts + 5);
        }

        // A crash into traffic ends the run on the best screen; next shows the result, and
        // restart brings back the main screen with the same car.
        [Fact]
        public void CrashEndsTheRunThenResultAndRestart() {
            var host = Running();
            var car = PlayerProfile.instance.SelectedCar;
            var view = Play.Crash(host);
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
            // The traffic of score 0 is spawned from the first metre, as in the first run.
            Assert.True(TrafficGenerator.instance.TrafficDensity > 0f);

            // Every crash throws sparks, also once all the pooled spark systems have been used.
            for (int i = 0; i < 11; i++) {
                Play.Do(host, "tap TapToPlayButton");
                if (Play.Crash(host).Contains("screen: BestScreen")) Play.Do(host, "tap next");
                Play.Do(host, "tap restartBtn", "wait 0.5");
            }
            Assert.Empty(Engine.exceptions);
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
