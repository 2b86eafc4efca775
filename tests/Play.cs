using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the host-built scene with a data folder of its own and plays commands, as a player
    /// at the keyboard would.
    /// </summary>
    public static class Play
    {
        public static string NewDataFolder() {
            var dir = Path.Combine(Path.GetTempPath(), "roadgame-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static GameHost Start(string dataFolder) {
            return new GameHost(new HostOptions { dataFolder = dataFolder });
        }

        /// <summary>A new player past the log-in screen and the free first car, on the main screen.</summary>
        public static GameHost ToMainScreen(string dataFolder = null) {
            var host = Start(dataFolder ?? NewDataFolder());
            Do(host, "wait 1", "tap laterBtn", "tap NextButton", "wait 0.5");
            return host;
        }

        /// <summary>
        /// Ends the run the way a player can at will: braking three times in a row brings the
        /// penalty car, which rams the player's car.
        /// </summary>
        public static string Crash(GameHost host) {
            return Do(host, "swipe down", "swipe down", "swipe down", "wait 6");
        }

        public static string Do(GameHost host, params string[] commands) {
            string view = null;
            foreach (var c in commands) view = host.Execute(c);
            return view;
        }
    }
}
