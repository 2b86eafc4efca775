using System;

namespace Host
{
    /// <summary>
    /// The start: builds the scene, then reads one player's act per line from standard input and
    /// prints what the player sees after each.
    /// Options: --data DIR (saved data folder, default ./userdata), --analytics (print what the
    /// analytics service receives), --errors (print the scripts' exceptions).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args) {
            var options = new HostOptions();
            for (int i = 0; i < args.Length; i++) {
                switch (args[i]) {
                    case "--data": options.dataFolder = args[++i]; break;
                    case "--analytics": options.printAnalytics = true; break;
                    case "--errors": options.printErrors = true; break;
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
