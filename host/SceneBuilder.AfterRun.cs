/*
 * Builds the after-run part of the scene. It first clears state left by an earlier build: the
 * scheduled reminders, the static notification list and every non-public static field of
 * GamePlaySession. It then adds one reminder object for each reminder kind, registers the
 * "notification" verb and two view lines, and stores builders in ScreenSetup, keyed by screen
 * type, to be called with a screen of that type. NotificationsLine and TapNotification both read
 * the device's scheduled list, so the numbers one prints are the numbers the other accepts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        // After the run: the best and result screens with the result buttons, the gift screen,
        // the "no video" screen, and the reminders the device shows while the game is away.
        static partial void BuildAfterRun() {
            // A new start of the device and the game: nothing scheduled, no reminder or detour
            // kept from an earlier scene.
            UTNotifications.Manager.Instance.Scheduled.Clear();
            ((IList)typeof(INotification).GetField("allnotifications", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // Each non-public static field of GamePlaySession is set to null, whatever its name.
            foreach (var f in typeof(GamePlaySession).GetFields(BindingFlags.NonPublic | BindingFlags.Static)) f.SetValue(null, null);
            // The count is taken now so that the view line below reports only a URL opened after
            // this build. With 3 already opened, the line stays silent until a fourth is opened,
            // and then it prints that fourth one.
            int urlsBefore = Application.s_OpenedUrls.Count;

            // All reminders go under one root. Each takes its text, the days before it first shows
            // and the days between repeats.
            var reminders = Go("Notifications", null).transform;
            Reminder<NotificationFreeGift>(reminders, "Your free gift is ready!", 0f, 0f);
            Reminder<NotificationFreeGiftDays>(reminders, "A free gift is waiting for you", 1f, 0f);
            Reminder<NotificationNewVideo>(reminders, "Watch a video for donuts!", 0f, 0f);
            Reminder<NotificationNewVideoDays>(reminders, "Donuts for a video are waiting", 2f, 0f);
            Reminder<NotificationNewQuest>(reminders, "A new quest is here", 0f, 0f);
            Reminder<NotificationNewQuestGiftDays>(reminders, "Collect your quest reward", 1f, 0f);
            Reminder<NotificationNewCar>(reminders, "You have the donuts to win a car!", 0.5f, 0f);
            // This is the only reminder given a repeat: first after 3 days, then every 7 days.
            Reminder<NotificationSimple>(reminders, "The cops miss you. Back on the road?", 3f, 7f);
            // GameHost.Execute looks this verb up when a line's first word is none of its built-in
            // commands.
            GameHost.AreaCommands["notification"] = TapNotification;
            View.AreaLines.Add(NotificationsLine);
            // Returns null until a URL has been opened since the build, and then returns the
            // latest one.
            View.AreaLines.Add(() => Application.s_OpenedUrls.Count > urlsBefore ? "opened url: " + Application.s_OpenedUrls[Application.s_OpenedUrls.Count - 1] : null);

            ScreenSetup[typeof(BestScreen)] = screen => Go("bestTxt", screen.transform).AddComponent<UILabel>().text = "NEW BEST!";
            ScreenSetup[typeof(ResultScreen)] = BuildResultScreen;
            // The gift screen gets the gift box, two collider touch areas and a donut counter. The
            // donuts root starts inactive, the tweener starts disabled and the counter starts at
            // "0".
            ScreenSetup[typeof(FreeGiftScreen)] = screen => {
                Set(screen, "giftController", GiftBox(screen.transform));
                Set(screen, "touchAreaGetGift", Go("touchAreaGetGift", screen.transform, typeof(BoxCollider)));
                Set(screen, "touchAreaStopAnimation", Go("touchAreaStopAnimation", screen.transform, typeof(BoxCollider)));
                var root = Go("donutsRoot", screen.transform);
                root.SetActive(false);
                Set(screen, "donutsRoot", root);
                var tweener = Go("donutsTweener", root.transform).AddComponent<DonutsTweener>();
                tweener.enabled = false;
                var count = Go("giftDonutsTxt", tweener.transform).AddComponent<UILabel>();
                count.text = "0";
                Set(tweener, "donutsCountTxt", count);
                Set(screen, "donutsTweener", tweener);
            };
            // This builder is keyed by the IScreen type itself. It adds a label only to a screen
            // whose object is named "NoVideo" and leaves any other screen unchanged.
            ScreenSetup[typeof(IScreen)] = screen => {
                if (screen.name == "NoVideo") Go("noVideoTxt", screen.transform).AddComponent<UILabel>().text = "No video right now. Try again later.";
            };
        }

        // A reminder named after its kind (the name's hash is its id), with the product name as
        // its title.
        private static void Reminder<T>(Transform parent, string text, float daysBefore, float daysRepeat) where T : INotification {
            // The object takes the kind's type name, for example NotificationFreeGift.
            var n = Go(typeof(T).Name, parent).AddComponent<T>();
            Set(n, "text", text);
            Set(n, "daysBeforeNotification", daysBefore);
            Set(n, "daysIntervalRepeat", daysRepeat);
        }

        /// <summary>
        /// Indexed by ResultScreenButton.ButtonType value. Index 0 is null because the loop below
        /// starts the button types at 1, and "Free gift" sits at both 3 and 7.
        /// </summary>
        private static readonly string[] ButtonCaptions = { null, "Win a car!", "Quest reward", "Free gift", "Rate us", "Watch a video", "Donuts for a car", "Free gift", "Video" };

        // The score, the best, three status lines, the restart button and the universal button
        // holding one result button of each kind; a tutorial hand points at the prize button the
        // first two times.
        private static void BuildResultScreen(IScreen screen) {
            var t = screen.transform;
            Set(screen, "topScoreTxt", Label(t, "topScoreTxt", "BEST {0}"));
            // Each status group is a parent object holding one FormatLabel. Label returns the
            // label, and .transform.parent.gameObject hands the group, not the label, to the
            // screen field.
            Set(screen, "freeGiftTimerGroup", Label(Go("freeGiftTimerGroup", t).transform, "freeGiftTimerTxt", "Free gift in {0}").transform.parent.gameObject);
            Set(screen, "collectDotunsGroup", Label(Go("collectDotunsGroup", t).transform, "collectDonutsTxt", "{0} donuts more to win a car").transform.parent.gameObject);
            Set(screen, "earnDotunsGroup", Label(Go("earnDotunsGroup", t).transform, "earnDonutsTxt", "Video in {0}").transform.parent.gameObject);

            // The universal button has a collider, and every result button is made as its child.
            var universal = Go("universalBtn", t, typeof(BoxCollider)).AddComponent<UIButton>();
            Set(screen, "universalBtn", universal);
            var types = new[] {
                typeof(ResultScreenButtonWinPrize), typeof(ResultScreenButtonQuestReward), typeof(ResultScreenButtonFreeGift),
                typeof(ResultScreenButtonRateUs), typeof(ResultScreenButtonEarnVideo), typeof(ResultScreenButtonWinPrizeDonutCount),
                typeof(ResultScreenFreeGiftTimer), typeof(ResultScreenButtonEarnVideoTimer),
            };
            // Type i+1 pairs with types[i] and ButtonCaptions[i+1]. For i = 0, ButtonType 1 names
            // the object and gets ResultScreenButtonWinPrize and "Win a car!". The types array
            // therefore follows the enum's numbering.
            for (int i = 0; i < types.Length; i++) {
                var type = (ResultScreenButton.ButtonType)(i + 1);
                var button = (ResultScreenButton)Go(type.ToString(), universal.transform).AddComponent(types[i]);
                Go("caption", button.transform).AddComponent<UILabel>().text = ButtonCaptions[i + 1];
                FillUi(button);
                // Every result button starts inactive.
                button.gameObject.SetActive(false);
            }

            // TutorialBtnData is a non-public type nested in ResultScreen, so it is found and
            // built by reflection. The true argument allows a non-public constructor.
            var tutorialType = typeof(ResultScreen).GetNestedType("TutorialBtnData", BindingFlags.NonPublic);
            var tutorial = Activator.CreateInstance(tutorialType, true);
            Set(tutorial, "btnType", ResultScreenButton.ButtonType.WinPrize);
            Set(tutorial, "num", 2);
            ((IList)Get(screen, "tutorialData")).Add(tutorial);
            // The restart button is only a labelled object, with no collider.
            var fake = Go("fakeRestartBtn", t);
            fake.AddComponent<UILabel>().text = "Restart";
            Set(screen, "fakeRestartBtn", fake);
        }

        /// <summary>
        /// Makes an object carrying a UILabel and a FormatLabel, and gives the FormatLabel a format
        /// such as "BEST {0}".
        /// </summary>
        private static FormatLabel Label(Transform parent, string name, string format) {
            var label = Go(name, parent, typeof(UILabel)).AddComponent<FormatLabel>();
            Set(label, "format", format);
            return label;
        }

        // What the device holds: each scheduled reminder with its place in the list (for
        // "notification tap N"), its text and when it shows.
        private static string NotificationsLine() {
            // Positions are printed counting from 1. TimeSpan prints days as d.hh:mm:ss, so a
            // trigger of 86400 seconds reads "(in 1.00:00:00)", and an interval of 604800 adds ",
            // every 7.00:00:00".
            var list = UTNotifications.Manager.Instance.Scheduled;
            // An empty list gives null.
            if (list.Count == 0) return null;
            var items = new List<string>();
            for (int i = 0; i < list.Count; i++) {
                var n = list[i];
                items.Add((i + 1) + ") " + n.title + ": " + n.text + " (in " + TimeSpan.FromSeconds(n.triggerInSeconds)
                    + (n.intervalSeconds > 0 ? ", every " + TimeSpan.FromSeconds(n.intervalSeconds) : "") + ")");
            }
            return "notifications: " + string.Join(" | ", items);
        }

        // "notification tap N" (N as listed, or the id): the user taps it, which brings the game
        // back to the front.
        private static string TapNotification(string arg) {
            var parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int n;
            // Only "tap N" with an integer N is accepted.
            if (parts.Length != 2 || parts[0] != "tap" || !int.TryParse(parts[1], out n)) return "notification tap N";
            var list = UTNotifications.Manager.Instance.Scheduled;
            // An N within the list's length picks that entry's id: with three scheduled, "tap 2"
            // taps the second one's id. Any other N, including 0 or a negative, is used as the id
            // itself.
            int id = n >= 1 && n <= list.Count ? list[n - 1].id : n;
            // When Tap reports false, no message is sent to the game.
            if (!UTNotifications.Manager.Instance.Tap(id)) return "no notification " + n;
            // A tapped reminder brings the app back, so it sends the same focus and unpause pair
            // as "focus on". Returning null lets GameHost settle the game and print the view.
            Engine.SendApplicationMessage("OnApplicationFocus", true);
            Engine.SendApplicationMessage("OnApplicationPause", false);
            return null;
        }
    }
}
