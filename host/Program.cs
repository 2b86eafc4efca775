using System;

namespace Host
{
    /// <summary>
    /// The start: builds the scene, then reads one player's act per line from standard input and
    /// prints what the player sees after each.
    /// Options: --data DIR (saved data folder, default ./userdata), --analytics (print what the
    /// analytics service receives), --errors (print the scripts' exceptions), --offline (no
    /// network), --fest NAME=MM-DD..MM-DD (a fest's window in place of its season).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args) {
            // The start keeps the fests' seasons unless --fest gives their windows, and draws anew.
            var options = new HostOptions { festDates = null, randomSeed = null };
            for (int i = 0; i < args.Length; i++) {
                switch (args[i]) {
                    case "--data": options.dataFolder = args[++i]; break;
                    case "--analytics": options.printAnalytics = true; break;
                    case "--errors": options.printErrors = true; break;
                    case "--offline": options.offline = true; break;
                    case "--fest":
                        var fest = args[++i].Split(new[] { '=' }, 2);
                        if (fest.Length < 2) {
                            Console.Error.WriteLine("--fest NAME=MM-DD..MM-DD");
                            return 2;
                        }
                        if (options.festDates == null) options.festDates = new System.Collections.Generic.Dictionary<string, string>();
                        options.festDates[fest[0]] = fest[1];
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            var host = new GameHost(options);
            Console.WriteLine(host.Look());
            string line;
            while (!host.finished && (line = Console.ReadLine()) != null) {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(host.Execute(line));
            }
            host.Quit();
            return 0;
        }
    }
}
