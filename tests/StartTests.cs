using System;
using System.IO;
using Host;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        // A new player: the log-in screen, "later", the slot machine that gives the first car,
        // then the main screen. The log-in button asks Facebook, which never signs in.
        [Fact]
        public void NewPlayerGoesFromLogInThroughTheSlotMachineToTheMainScreen() {
            var host = Play.Start(Play.NewDataFolder());
            var view = Play.Do(host, "wait 1");
            Assert.Contains("screen: AccountLogIn", view);
            Assert.Contains("laterBtn", view);
            Assert.Contains("screen: AccountLogIn", Play.Do(host, "tap loginBtn", "wait 2"));

            view = Play.Do(host, "tap laterBtn");
            Assert.Contains("screen: SlotMashine", view);
            Assert.NotNull(PlayerProfile.instance.LastUnlockedCar);
            view = Play.Do(host, "tap NextButton");
            Assert.Contains("screen: MainScreen", view);
            Assert.Contains("TapToPlayButton", view);
            Assert.Contains("car " + PlayerProfile.instance.LastUnlockedCar, view);
            Assert.Equal(GamePlay.State.WaitingPlayingGame, GamePlay.state);
            Assert.NotNull(GamePlay.playerCar);
            Assert.Empty(UnityEngine.Engine.exceptions);
        }

        [Fact]
        public void ReturningPlayerGoesStraightToTheMainScreen() {
            var folder = Play.NewDataFolder();
            Play.ToMainScreen(folder).Quit();
            var host = Play.Start(folder);
            var view = Play.Do(host, "wait 1", "tap laterBtn");
            Assert.Contains("screen: MainScreen", view);
            Assert.NotNull(GamePlay.playerCar);

            // One who quit on the slot machine before Next drives the car won there.
            folder = Play.NewDataFolder();
            Play.Do(Play.Start(folder), "wait 1", "tap laterBtn", "quit");
            view = Play.Do(Play.Start(folder), "wait 1", "tap laterBtn", "tap TapToPlayButton");
            Assert.Contains("screen: GameplayScreen", view);
            Assert.Contains("car " + PlayerProfile.instance.LastUnlockedCar, view);

            // Each start of the program draws anew; the tests' starts keep seed 0.
            var draws = new float[2];
            var input = Console.In;
            var output = Console.Out;
            for (int i = 0; i < 2; i++) {
                Console.SetIn(new StringReader("quit\n"));
                Console.SetOut(TextWriter.Null);
                Program.Main(new[] { "--data", Play.NewDataFolder() });
                draws[i] = UnityEngine.Random.value;
            }
            Console.SetIn(input);
            Console.SetOut(output);
            Assert.NotEqual(draws[0], draws[1]);
        }
    }
}
