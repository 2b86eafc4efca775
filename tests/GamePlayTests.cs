using UnityEngine;
using Xunit;

namespace Tests
{
    public class GamePlayTests
    {
        // A run goes menu -> play -> crash effect -> waiting restart; each notice acts once and only
        // in its own state; a first run is the best one.
        [Fact]
        public void RunPassesItsStatesInOrderAndRecordsTheBest() {
            var host = Play.ToMainScreen();
            Assert.Equal(GamePlay.State.WaitingPlayingGame, GamePlay.state);
            var view = Play.Do(host, "tap TapToPlayButton", "wait 2");
            Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
            Assert.Contains("screen: GameplayScreen", view);

            var gamePlay = GamePlay.instance;
            gamePlay.NotifyCarStopped();
            Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
            gamePlay.NotifyTrafficAccident();
            Assert.Equal(GamePlay.State.PlayingTrafficAccidentEffect, GamePlay.state);
            gamePlay.NotifyTrafficAccident();
            gamePlay.NotifyCarStopped();
            gamePlay.NotifyCarStopped();

            var profile = PlayerProfile.instance;
            Assert.Equal(GamePlay.State.WaitingRestart, GamePlay.state);
            Assert.True(GamePlay.score > 0);
            Assert.True(GamePlay.isBestResult);
            Assert.Equal(GamePlay.score, profile.TopScore);
            Assert.Equal(1, profile.playedSessions);
            Assert.Contains("screen: BestScreen", Play.Do(host, "wait 0.5"));
        }

        [Fact]
        public void RunBelowTheTopScoreGoesToTheResultScreen() {
            var host = Play.ToMainScreen();
            PlayerProfile.instance.TopScore = 100000;
            Play.Do(host, "tap TapToPlayButton", "wait 1");
            GamePlay.instance.NotifyTrafficAccident();
            GamePlay.instance.NotifyCarStopped();
            Assert.False(GamePlay.isBestResult);
            Assert.Equal(100000, PlayerProfile.instance.TopScore);
            Assert.Contains("screen: ResultScreen", Play.Do(host, "wait 0.5"));

            ScreenButton.SetScreen(ScreenType.MainAndRestart);
            var view = Play.Do(host, "wait 0.5");
            Assert.Contains("screen: MainScreen", view);
            Assert.Equal(GamePlay.State.WaitingPlayingGame, GamePlay.state);
            Assert.Equal(0, GamePlay.score);
        }

        // The score is the distance driven since the tap, and ScoreToDistance turns it back.
        [Fact]
        public void ScoreIsTheDistanceDriven() {
            var host = Play.ToMainScreen();
            Play.Do(host, "tap TapToPlayButton");
            float start = GamePlay.playerCar.transform.position.z - GamePlay.ScoreToDistance(GamePlay.score);
            Play.Do(host, "wait 3");
            float driven = GamePlay.playerCar.transform.position.z - start;
            Assert.True(driven > 20f);
            Assert.InRange(GamePlay.ScoreToDistance(GamePlay.score), driven - 1.5f, driven + 0.01f);
        }

        // Swipes and arrow keys move the car one lane, boost and brake; nothing while paused.
        [Fact]
        public void SwipesAndKeysSteerTheCar() {
            var host = Play.ToMainScreen();
            Play.Do(host, "tap TapToPlayButton", "wait 0.5");
            var car = GamePlay.playerCar;
            Assert.Equal(2, car.CurrentLaneIndex);
            Play.Do(host, "swipe left", "wait 1");
            Assert.Equal(1, car.CurrentLaneIndex);
            Input.PressKey(KeyCode.RightArrow);
            Play.Do(host, "wait 1");
            Input.PressKey(KeyCode.RightArrow);
            Play.Do(host, "wait 1");
            Assert.Equal(3, car.CurrentLaneIndex);

            Play.Do(host, "swipe up", "wait 0.3");
            Assert.Equal(PlayerCamera.State.Boost, GamePlay.playerCamera.state);
            Play.Do(host, "wait 2", "swipe down", "wait 0.3");
            Assert.Equal(PlayerCamera.State.Brakes, GamePlay.playerCamera.state);

            Play.Do(host, "focus off", "swipe right", "focus on");
            Assert.True(GamePlay.isPaused);
            Assert.Equal(3, car.CurrentLaneIndex);
        }

        [Fact]
        public void PoolHandsBackAFreedObject() {
            Engine.Reset();
            var prefab = new GameObject("Donut").AddComponent<BoxCollider>();
            Engine.MarkPrefab(prefab.gameObject);
            Engine.Load();
            Assert.True(GameObjectPool.GetFreeObjectNum(prefab) > 0);
            var first = GameObjectPool.Create(prefab);
            Assert.True(first.gameObject.activeSelf);
            GameObjectPool.Destroy(first);
            Assert.False(first.gameObject.activeSelf);
            GameObjectPool.Destroy(first);
            var second = GameObjectPool.Create(prefab);
            Assert.Same(first, second);
            Assert.True(second.gameObject.activeSelf);
            Assert.NotSame(second, GameObjectPool.Create(prefab));
        }
    }
}
