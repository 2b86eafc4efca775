using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Does the engine's part: builds the scene, runs the frames and turns each typed command into
    /// the player's act, then returns the view.
    /// </summary>
    public class GameHost
    {
        // Game time that passes after each act, so its result shows.
        private const float SettleSeconds = 0.2f;

        public bool finished { get; private set; }

        /// <summary>
        /// The device's own acts that an area of the scene adds (by verb): each takes the rest of
        /// the line and returns null when done, or what to print instead.
        /// </summary>
        public static readonly Dictionary<string, Func<string, string>> AreaCommands = new Dictionary<string, Func<string, string>>();

        public GameHost(HostOptions options) {
            Engine.Reset();
            if (options.randomSeed.HasValue) UnityEngine.Random.InitState(options.randomSeed.Value);
            AreaCommands.Clear();
            View.AreaLines.Clear();
            Application.s_PersistentDataPath = Path.GetFullPath(options.dataFolder);
            Debug.s_Quiet = true;
            Application.s_InternetReachability = options.offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            Engine.printExceptions = options.printErrors;
            GoogleAnalyticsV4.printToConsole = options.printAnalytics;
            SceneBuilder.festDates = options.festDates;
            SceneBuilder.Build();
            Engine.Load();
            Engine.Step();
            // The device gives the app its focus once it has started.
            Engine.SendApplicationMessage("OnApplicationFocus", true);
        }

        public string Look() { return View.Render(); }

        public string Execute(string line) {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0]) {
                case "tap":
                    if (!Tap(arg)) return "nothing to tap named " + arg + "\n" + View.Render();
                    Settle();
                    break;
                case "swipe":
                    if (!Swipe(arg)) return "swipe left|right|up|down";
                    Settle();
                    break;
                case "key":
                    if (arg != "escape") return "key escape";
                    Input.PressKey(KeyCode.Escape);
                    Settle();
                    break;
                case "focus":
                    if (arg != "off" && arg != "on") return "focus off|on";
                    Engine.SendApplicationMessage("OnApplicationFocus", arg == "on");
                    Engine.SendApplicationMessage("OnApplicationPause", arg == "off");
                    Settle();
                    break;
                case "wait":
                    float seconds;
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0) return "wait SECONDS";
                    Engine.Run(seconds);
                    break;
                case "look":
                    break;
                case "quit":
                    Quit();
                    return "bye";
                default:
                    Func<string, string> command;
                    if (!AreaCommands.TryGetValue(parts[0], out command)) {
                        return "commands: tap NAME, swipe left|right|up|down, key escape, focus off|on, wait SECONDS, look, quit, " + string.Join(", ", AreaCommands.Keys);
                    }
                    var error = command(arg);
                    if (error != null) return error;
                    Settle();
                    break;
            }
            if (Engine.quitRequested) {
                Quit();
                return View.Render() + "\nthe game quit";
            }
            return View.Render();
        }

        public void Quit() {
            if (finished) return;
            finished = true;
            Engine.SendApplicationMessage("OnApplicationQuit", null);
        }

        private static void Settle() { Engine.Run(SettleSeconds); }

        // What NGUI's UICamera does on a tap: press, release and click on the tapped object.
        private static bool Tap(string name) {
            var target = View.FindTappable(name);
            if (target == null) return false;
            UICamera.currentCamera = SceneBuilder.uiCamera;
            target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return true;
        }

        // A finger down in the middle of the screen, moved a third of the screen, and lifted, seen
        // through the UI camera as NGUI's UICamera sees it.
        private static bool Swipe(string direction) {
            UICamera.currentCamera = SceneBuilder.uiCamera;
            var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Vector2 delta;
            switch (direction) {
                case "left": delta = new Vector2(-Screen.width / 3f, 0f); break;
                case "right": delta = new Vector2(Screen.width / 3f, 0f); break;
                case "up": delta = new Vector2(0f, Screen.height / 3f); break;
                case "down": delta = new Vector2(0f, -Screen.height / 3f); break;
                default: return false;
            }
            Input.SetTouches(new Touch { position = center, phase = TouchPhase.Began });
            Engine.Step();
            Input.SetTouches(new Touch { position = center + delta * 0.5f, phase = TouchPhase.Moved });
            Engine.Step();
            Input.SetTouches(new Touch { position = center + delta, phase = TouchPhase.Ended });
            Engine.Step();
            return true;
        }
    }
}
