/*
 * Tests GamePlay's state machine for a run from the menu to the restart wait, with each crash and
 * stop notice acting only in its own state. A run above the top score records a new best and shows
 * the best screen; a lower one shows the result screen, and leaving for the menu resets the state
 * and score.
 */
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
            // A stop notice while driving is ignored, so the state does not change.
            gamePlay.NotifyCarStopped();
            Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
            gamePlay.NotifyTrafficAccident();
            Assert.Equal(GamePlay.State.PlayingTrafficAccidentEffect, GamePlay.state);
            // The repeated accident and the second stop are ignored. Only the first stop after the
            // crash effect ends the run, which is why one session is counted.
            gamePlay.NotifyTrafficAccident();
            gamePlay.NotifyCarStopped();
            gamePlay.NotifyCarStopped();

            var profile = PlayerProfile.instance;
            Assert.Equal(GamePlay.State.WaitingRestart, GamePlay.state);
            Assert.True(GamePlay.score > 0);
            // With no earlier top score, the first run becomes the best.
            Assert.True(GamePlay.isBestResult);
            Assert.Equal(GamePlay.score, profile.TopScore);
            Assert.Equal(1, profile.playedSessions);
            Assert.Contains("screen: BestScreen", Play.Do(host, "wait 0.5"));
        }

        [Fact]
        public void RunBelowTheTopScoreGoesToTheResultScreen() {
            var host = Play.ToMainScreen();
            // A top score no run reaches in a second keeps this run below it.
            PlayerProfile.instance.TopScore = 100000;
            Play.Do(host, "tap TapToPlayButton", "wait 1");
            GamePlay.instance.NotifyTrafficAccident();
            GamePlay.instance.NotifyCarStopped();
            Assert.False(GamePlay.isBestResult);
            Assert.Equal(100000, PlayerProfile.instance.TopScore);
            Assert.Contains("screen: ResultScreen", Play.Do(host, "wait 0.5"));

            // Switching to the menu screen returns the run to the waiting state with the score
            // back to 0.
            ScreenButton.SetScreen(ScreenType.MainAndRestart);
            var view = Play.Do(host, "wait 0.5");
            Assert.Contains("screen: MainScreen", view);
            Assert.Equal(GamePlay.State.WaitingPlayingGame, GamePlay.state);
            Assert.Equal(0, GamePlay.score);
        }
    }
}
