/*
 * Builds the screen prefabs and the shared widget root. Each row of Screens pairs a prefab name
 * with the screen component to add and a Shows bit set. BuildScreens turns those bits into seven
 * boolean fields, gives each screen a ScreenAnimator child, runs any ScreenSetup hook stored for
 * that exact screen type, then calls FillUi. BuildWidgets makes the widget root with its fixed
 * widgets, then runs each WidgetSetup addition. The ScreenController receives the first screen as
 * its initial one, the widget root and the whole list, and every prefab is marked only after all
 * hooks have run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Each member is a distinct power of two so one value can hold any mix of widgets; for
        /// example, MainScreen's Gold|Score|Quest|Offer|PlayerCamera is 1+2+8+32+64 = 107.
        /// </summary>
        [Flags]
        private enum Shows { None = 0, Gold = 1, Score = 2, Back = 4, Quest = 8, Pause = 16, Offer = 32, PlayerCamera = 64 }

        // Screen prefabs: the names ScreenTypeConverter gives (or the class name for the screens
        // selected by type), and the widgets each screen shows.
        private static readonly List<KeyValuePair<string, KeyValuePair<Type, Shows>>> Screens = new List<KeyValuePair<string, KeyValuePair<Type, Shows>>> {
            Screen("MainScreen", typeof(MainScreen), Shows.Gold | Shows.Score | Shows.Quest | Shows.Offer | Shows.PlayerCamera),
            Screen("AccountLogIn", typeof(AccountLogInScreen), Shows.None),
            Screen("GameplayScreen", typeof(GameplayScreen), Shows.Gold | Shows.Score | Shows.Quest | Shows.Pause | Shows.PlayerCamera),
            Screen("SlotMashine", typeof(SlotMachineScreen), Shows.Gold),
            Screen("CarSelectScreen", typeof(CarSelectScreen), Shows.Gold | Shows.Back),
            Screen("Options", typeof(OptionsScreen), Shows.Back),
            Screen("ResultScreen", typeof(ResultScreen), Shows.Gold | Shows.Quest),
            Screen("FreeGifts", typeof(FreeGiftScreen), Shows.Gold),
            Screen("Leaderboard", typeof(LeaderBoardScreen), Shows.Back),
            Screen("AddFriend", typeof(VkFriendsRequestScreen), Shows.Back),
            Screen("NoVideo", typeof(IScreen), Shows.Back),
            Screen("OfferDonuts", typeof(OfferDonutsScreen), Shows.Gold | Shows.Back),
            Screen("OfferCarPack", typeof(OfferCarPackScreen), Shows.Back),
            Screen("CarPackList", typeof(CarPackListScreen), Shows.Back),
            Screen("ChooseLanguageScreen", typeof(ChooseLanguageScreen), Shows.Back),
            Screen("BestScreen", typeof(BestScreen), Shows.Score),
            Screen("QuestCompleteScreen", typeof(QuestCompleteScreen), Shows.Gold),
            Screen("NewCarAvailableScreen", typeof(NewCarAvailableScreen), Shows.None),
            Screen("BuyOpenScreen", typeof(BuyOpenScreen), Shows.Back),
        };

        /// <summary>
        /// Keeps the table to one call per row: the outer key is the prefab name, and the inner
        /// pair holds the component type and its widget bits.
        /// </summary>
        private static KeyValuePair<string, KeyValuePair<Type, Shows>> Screen(string name, Type type, Shows shows) {
            return new KeyValuePair<string, KeyValuePair<Type, Shows>>(name, new KeyValuePair<Type, Shows>(type, shows));
        }

        // The UI sits far from the road, so its colliders never meet the cars.
        private static readonly Vector3 UiPlace = new Vector3(0f, 10000f, 0f);

        private static void BuildScreens() {
            var prefabs = new List<IScreen>();
            foreach (var entry in Screens) {
                // Every screen object starts with a UIPanel and is placed at UiPlace before its
                // screen component is added.
                var go = Go(entry.Key, null, typeof(UIPanel));
                go.transform.position = UiPlace;
                // The component type comes from the table, so the result is cast to IScreen;
                // prefabs keep the order of Screens, which makes element 0 (MainScreen) the
                // initial screen.
                var screen = (IScreen)go.AddComponent(entry.Value.Key);
                var shows = entry.Value.Value;
                // Each flag tests its own bit. For GameplayScreen, 1+2+8+16+64 = 91: 91 & 4 is 0,
                // so _showBackButton is false, while 91 & 16 is 16, so _showWidgetPause is true.
                Set(screen, "_enablePlayerCamera", (shows & Shows.PlayerCamera) != 0);
                Set(screen, "_showWidgetGold", (shows & Shows.Gold) != 0);
                Set(screen, "_showWidgetScore", (shows & Shows.Score) != 0);
                Set(screen, "_showBackButton", (shows & Shows.Back) != 0);
                Set(screen, "_showQuestInfo", (shows & Shows.Quest) != 0);
                Set(screen, "_showWidgetPause", (shows & Shows.Pause) != 0);
                Set(screen, "_showWidgetOffer", (shows & Shows.Offer) != 0);
                screen.screenAnimators.Add(Go("ScreenAnimator", go.transform, typeof(Animator)).GetComponent<Animator>());
                Action<IScreen> setup;
                // The lookup uses the exact type from the table, and types with no hook skip it.
                // Hooks run before FillUi, so any children they add already exist when FillUi
                // runs.
                if (ScreenSetup.TryGetValue(entry.Value.Key, out setup)) setup(screen);
                FillUi(screen);
                prefabs.Add(screen);
            }
            var widgets = BuildWidgets();
            var controller = Go("ScreenController", null).AddComponent<ScreenController>();
            // prefabs[0] needs Screens to be non-empty; with this table it is MainScreen.
            Set(controller, "_initialScreenPrefab", prefabs[0]);
            Set(controller, "_widgetsPrefab", widgets);
            Set(controller, "_screens", prefabs);
            // Marking waits until the controller holds its references to the screens and widgets.
            foreach (var p in prefabs) Engine.MarkPrefab(p.gameObject);
            Engine.MarkPrefab(widgets);
        }

        private static GameObject BuildWidgets() {
            // The widget root carries a Camera and sits at UiPlace together with the screens.
            var root = Go(WidgetsName, null, typeof(Camera));
            root.transform.position = UiPlace;

            var donut = Go("WidgetDonut", root.transform).AddComponent<WidgetDonut>();
            // The count label sits under the tweener, which starts disabled; WidgetDonut reaches
            // the label only through that tweener.
            var tweener = Go("tweener", donut.transform).AddComponent<DonutsTweener>();
            var count = Go("donutsCountTxt", tweener.transform).AddComponent<UILabel>();
            count.text = "0";
            Set(tweener, "donutsCountTxt", count);
            tweener.enabled = false;
            Set(donut, "tweener", tweener);

            Go("WidgetScore", root.transform).AddComponent<WidgetScore>();
            Go("WidgetBackButton", root.transform).AddComponent<WidgetBackButton>();

            var quest = Go("WidgetQuest", root.transform).AddComponent<WidgetQuest>();
            var items = new List<WidgetQuestItem>();
            // One item per State value, in enum order. Each is named "Quest" plus the value's name
            // and gets that name in lower case as its animator parameter, so a new State adds an
            // item with no further code.
            foreach (WidgetQuestItem.State state in Enum.GetValues(typeof(WidgetQuestItem.State))) {
                var item = Go("Quest" + state, quest.transform).AddComponent<WidgetQuestItem>();
                Set(item, "_state", state);
                Set(item, "_animatorParam", state.ToString().ToLowerInvariant());
                items.Add(item);
            }
            Set(quest, "items", items);

            // The pause counter: shown while paused, counts down on the tap, then hides; it runs
            // in unscaled time because the game time stops while paused.
            var pause = Go("WidgetPause", root.transform).AddComponent<WidgetPause>();
            var pauseAnimator = Go("animator", pause.transform).AddComponent<Animator>();
            pauseAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
            // The states form a chain: idle while "pause" is false, show for 0.3 when it turns
            // true, count for 3 on "count", then hide for 0.3 and back to idle, so 0.3 + 3 + 0.3 =
            // 3.6 from show to idle.
            pauseAnimator.runtimeAnimatorController = new RuntimeAnimatorController {
                name = "ui_pauseCounter",
                states = new List<AnimatorStateSpec> {
                    new AnimatorStateSpec { name = "ui_pauseCounter_idle", parameter = "pause", value = false },
                    new AnimatorStateSpec { name = "ui_pauseCounter_show", parameter = "pause", value = true, length = 0.3f },
                    new AnimatorStateSpec { name = "ui_pauseCounter_count", parameter = "count", length = 3f, next = "ui_pauseCounter_hide" },
                    new AnimatorStateSpec { name = "ui_pauseCounter_hide", length = 0.3f, next = "ui_pauseCounter_idle" },
                }
            };
            Set(pause, "animator", pauseAnimator);
            var pauseButton = Go("button", pause.transform, typeof(UIButton), typeof(BoxCollider)).GetComponent<UIButton>();
            // The tap button starts disabled inside the pause widget.
            pauseButton.enabled = false;
            Set(pause, "button", pauseButton);

            Go("WidgetOffer", root.transform).AddComponent<WidgetOffer>();
            Go("WidgetWarning", root.transform).AddComponent<WidgetWarning>();

            // Setup hooks run after every built-in widget exists, so a hook can find, for example,
            // WidgetOffer; FillUi runs after the hooks and, through the true argument, also covers
            // inactive widgets.
            foreach (var setup in WidgetSetup) setup(root);
            foreach (var w in root.GetComponentsInChildren<Widget>(true)) FillUi(w);
            return root;
        }
    }
}
