/*
 * Builds the achievements, the quest widget's items and the two fests, and adds view lines for
 * unlocked achievements and the quest item shown. Each fest gets a month-day window from festDates
 * or Seasons, a quest that starts inactive, a copy of the library's first car sold through the
 * CarStore, and an advert screen. Afterwards each PlayerQuest found gets placeholder textures
 * named after it. Fest needs a PlayerCarLibrary and a CarStore to exist already, because indexing
 * [0] on an empty result throws.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Fest windows "MM-DD..MM-DD" by fest name, from HostOptions.festDates: null gives the
        /// seasons below; otherwise a fest not listed gets yesterday, a window that leaves today out.
        /// </summary>
        public static Dictionary<string, string> festDates;

        /// <summary>
        /// Used only when festDates is null. The XMas window runs past the year's end, which the
        /// nextYear flag in Fest marks.
        /// </summary>
        private static readonly Dictionary<string, string> Seasons = new Dictionary<string, string> {
            { "FestHalloween", "10-20..11-10" }, { "FestXMas", "12-15..01-15" },
        };

        // The achievements (ids as Google Play would give them), the quest widget's items, the
        // quest-complete screen's gift box, the two fests with their cars, quests and adverts, and
        // the quests' pictures.
        static partial void BuildAchievementsAndFests() {
            // A fresh start holds no achievements from an earlier scene in the static list.
            ((System.Collections.IList)typeof(AllAchievements).GetField("achievements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // Every achievement is made as a child of this AllAchievements object, and the
            // controller points at it.
            var all = Go("AllAchievements", null).AddComponent<AllAchievements>();
            var controller = Go("AchievementController", null).AddComponent<AchievementController>();
            Set(controller, "allAchievements", all);
            // Counter goals: 100 and 1000 donuts, 500 distance, 10 slides.
            Counter(all, "ach_donuts_100", AchievCounterType.Donuts, 100);
            Counter(all, "ach_donuts_1000", AchievCounterType.Donuts, 1000);
            Counter(all, "ach_quest_distance", AchievCounterType.Distance, 500);
            Counter(all, "ach_quest_lanes", AchievCounterType.Slides, 10);
            var timer = Go("AchievementTimer", all.transform).AddComponent<AchievementTimer>();
            timer.id = "ach_quest_time";
            // The timer achievement's goal is one minute.
            Set(timer, "minutes", 1);
            Go("AchievementSimpleQuest", all.transform).AddComponent<AchievementSimpleQuest>().id = "ach_all_quests";
            Go("Ach_london", all.transform).AddComponent<AchievementUnlockCar>().id = "ach_car_london";
            Go("Ach_all", all.transform).AddComponent<AchievementUnlockCar>().id = "ach_car_all";
            View.AreaLines.Add(AchievementsLine);

            // QuestItems is added to WidgetSetup, to be called with a widget root.
            WidgetSetup.Add(QuestItems);
            View.AreaLines.Add(QuestWidgetLine);
            // The quest-complete screen reuses the same gift box the free gift screen builds.
            ScreenSetup[typeof(QuestCompleteScreen)] = screen => Set(screen, "giftController2d", GiftBox(screen.transform));

            // The Halloween quest's limit is 20 side moves and the XMas one 300 distance. Their
            // cars are appended to the car list in this order.
            Fest<FestHalloween>("pumpkin", "Pumpkin", typeof(PlayerQuestMoveBySide), 20, "Dodge the ghosts", "Halloween! The Pumpkin car is in the store");
            Fest<FestXMas>("santa", "Santa", typeof(PlayerQuestDistance), 300, "Deliver the presents", "Christmas! The Santa car is in the store");
            // Each quest gets a 32x32 icon and a 256x256 big picture, both named after the quest.
            foreach (var quest in Resources.FindObjectsOfTypeAll<PlayerQuest>()) {
                Set(quest, "_icon", new Texture2D(32, 32) { name = quest.name + "_icon" });
                Set(quest, "_bigTexture", new Texture2D(256, 256) { name = quest.name + "_big" });
            }
        }

        private static void Counter(AllAchievements all, string id, AchievCounterType type, int count) {
            // Each counter's object name carries its id, for example "AchievementCounter
            // ach_donuts_100".
            var counter = Go("AchievementCounter " + id, all.transform).AddComponent<AchievementCounter>();
            counter.id = id;
            Set(counter, "_type", type);
            Set(counter, "count", count);
        }

        // What the Google Play achievements screen would list as unlocked.
        private static string AchievementsLine() {
            var done = new List<string>();
            // An achievement counts as unlocked at progress 1 or more. With none, the line is
            // null.
            foreach (var a in UnityEngine.Object.FindObjectsOfType<Achiev>()) {
                if (a.Progress() >= 1f) done.Add(a.id);
            }
            return done.Count > 0 ? "achievements: " + string.Join(", ", done) : null;
        }

        // Each quest item keeps its text, bar and icon under the root it shows and hides.
        private static void QuestItems(GameObject root) {
            // Passing true also reaches inactive items.
            foreach (var item in root.GetComponentsInChildren<WidgetQuestItem>(true)) {
                var itemRoot = Go("_root", item.transform);
                Set(item, "_root", itemRoot);
                Set(item, "_descriptionTxt", Go("_descriptionTxt", itemRoot.transform).AddComponent<UILabel>());
                Set(item, "_progress", Go("_progress", itemRoot.transform).AddComponent<UISprite>());
                Set(item, "_icon", Go("_icon", itemRoot.transform).AddComponent<UITexture>());
            }
        }

        // The quest widget as the player sees it: the item whose animator bool is on.
        private static string QuestWidgetLine() {
            // Null when there is no ScreenController instance or quest widget. The animator and
            // the item list are read by name, and the first item whose bool is on gives the line,
            // so at most one item is printed.
            var widget = ScreenController.instance != null ? ScreenController.instance.widgetQuest : null;
            if (widget == null) return null;
            var animator = (Animator)Get(widget, "animator");
            foreach (var item in (List<WidgetQuestItem>)Get(widget, "items")) {
                if (animator.GetBool(item.animatorParam)) return "quest: " + item.state + " \"" + item.descriptionTxt + "\"";
            }
            return null;
        }

        // The box opens on "open" and closes on "close"; the donuts fly from it to the donut widget.
        private static FreeGiftController2d GiftBox(Transform parent) {
            // The controller's object carries a Camera. Open and Close each last 0.5 s, and Close
            // then returns to Idle.
            var gift = Go("giftController2d", parent, typeof(Camera)).AddComponent<FreeGiftController2d>();
            var box = Go("prizebox", gift.transform).AddComponent<Animator>();
            box.runtimeAnimatorController = new RuntimeAnimatorController {
                name = "prizebox",
                states = new List<AnimatorStateSpec> {
                    new AnimatorStateSpec { name = "Idle" },
                    new AnimatorStateSpec { name = "Open", parameter = "open", length = 0.5f },
                    new AnimatorStateSpec { name = "Close", parameter = "close", length = 0.5f, next = "Idle" },
                }
            };
            Set(gift, "prizeboxAnimator", box);
            // One donut sprite with a DonutMover sits under donutAll. The controller waits 0.5
            // before the donuts move at speed 2.
            var donuts = Go("donutAll", gift.transform).AddComponent<UIWidget>();
            Go("donut", donuts.transform, typeof(UISprite), typeof(DonutMover));
            Set(gift, "donutAll", donuts.gameObject);
            Set(gift, "donutAnimationDelay", 0.5f);
            Set(gift, "donutSpeed", 2f);
            return gift;
        }

        // A fest: its car (locked, sold only in the fest), its quest (off until the fest starts it)
        // and its advert screen, with the window from festDates or its season.
        private static void Fest<T>(string carName, string title, Type questType, int limit, string description, string advert) where T : MonoBehaviour {
            var fest = Go(typeof(T).Name, null).AddComponent<T>();
            string window;
            if (festDates == null) window = Seasons[typeof(T).Name];
            else if (!festDates.TryGetValue(typeof(T).Name, out window)) window = DateTime.Now.AddDays(-1).ToString("MM-dd") + ".." + DateTime.Now.AddDays(-1).ToString("MM-dd");
            // The window must hold ".." with an MM-DD on each side. Day parses each half.
            var days = window.Split(new[] { ".." }, StringSplitOptions.None);
            var start = Day(days[0]);
            var end = Day(days[1]);
            // The end day is made inclusive by setting it to its last second.
            end.hour = 23;
            end.minute = 59;
            end.second = 59;
            // nextYear marks a window that wraps the year. In "12-15..01-15" the end month 1 is
            // before the start month 12, so it is true; "10-20..11-10" gives false. A same-month
            // window with an earlier end day, like "05-20..05-10", also wraps.
            end.nextYear = end.month < start.month || end.month == start.month && end.day < start.day;
            Set(fest, "startDate", start);
            Set(fest, "endDate", end);

            // Dropping the first four characters of the type name turns FestXMas into QuestXMas.
            // The questType component decides the quest's kind.
            var quest = (PlayerQuest)Go("Quest" + typeof(T).Name.Substring(4), fest.transform).AddComponent(questType);
            Set(quest, "_limit", limit);
            Set(quest, "_description", description);
            quest.gameObject.SetActive(false);
            Set(fest, "quest", quest);

            // The fest car is a copy of the first car in the first PlayerCarLibrary's list. It
            // gets its own name, title and icon and is appended to that same list.
            var library = Resources.FindObjectsOfTypeAll<PlayerCarLibrary>()[0];
            var cars = (List<PlayerCar>)Get(library, "_playerCarsPrefabsList");
            var car = UnityEngine.Object.Instantiate(cars[0]);
            car.name = carName;
            Set(car, "title", title);
            Set(car, "icon", new Texture2D(64, 64) { name = carName + "_icon" });
            car.canWinInQuiz = false;
            Engine.MarkPrefab(car.gameObject);
            cars.Add(car);
            // The product id is "car_" plus the car name, for example "car_santa". It is added
            // through the first CarStore found, unless that store already has it.
            var inApp = ScriptableObject.CreateInstance<InAppItem>();
            inApp.name = carName;
            inApp.productMarketId = "car_" + carName;
            inApp.productName = title;
            Resources.FindObjectsOfTypeAll<CarStore>()[0].AddInAppIfNotExist(car, inApp);
            Set(fest, "car", car);

            // The screen's name drops the first four characters of the type name, for example
            // HalloweenAdvert. It gets a UIPanel, an animator, a back button and the advert text.
            var screen = Go(typeof(T).Name.Substring(4) + "Advert", null, typeof(UIPanel)).AddComponent<BuyOpenScreen>();
            Set(screen, "_showBackButton", true);
            screen.screenAnimators.Add(Go("ScreenAnimator", screen.transform, typeof(Animator)).GetComponent<Animator>());
            Go("advertTxt", screen.transform).AddComponent<UILabel>().text = advert;
            FillUi(screen);
            Engine.MarkPrefab(screen.gameObject);
            Set(fest, "screen", screen);
        }

        private static DateTimeSimple Day(string monthDay) {
            // Takes "MM-DD", with surrounding spaces allowed. Text without a dash, or with
            // non-numeric parts, makes the parsing throw.
            var parts = monthDay.Trim().Split('-');
            return new DateTimeSimple { month = int.Parse(parts[0]), day = int.Parse(parts[1]) };
        }
    }
}
