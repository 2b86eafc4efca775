/*
 * Builds the garage. For each car in the first PlayerCarLibrary's list it sets an icon, a class
 * counted from 1, an optional comment and a store entry. It then creates the CarStore with those
 * entries, the announce manager, and the random-car and restore-purchases item prefabs. Builders
 * for the main, car select and slot machine screens are stored in ScreenSetup, and two view lines
 * report the centred garage entry and the pictures on prize screens. The car select builder gets
 * the two item prefabs made here.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        // The garage and the prizes: the car list screen with its random-car and restore items, the
        // car store it asks for prices, the slot machine, the new-car announcement, the buy/open
        // screen, the info labels, and per-car icons, comments and classes.
        static partial void BuildGarage() {
            // A new scene starts with the values a new process would have.
            CarSelectScreen.carToSelect = null;
            // No car is waiting to be opened, and the prize's donut count is -1.
            PlayerPrize.needOpenCar = null;
            PlayerPrize.donutsForPrize = -1;
            var cars = (List<PlayerCar>)Get(Resources.FindObjectsOfTypeAll<PlayerCarLibrary>()[0], "_playerCarsPrefabsList");
            var comments = new Dictionary<string, string> { { "london", "Locked: the London police car, won in the slot machine" } };
            var inApps = new List<CarStore.CarInApp>();
            for (int i = 0; i < cars.Count; i++) {
                var car = cars[i];
                Set(car, "icon", new Texture2D(64, 64) { name = car.name + "_icon" });
                // carClass is 1 for the first car, 2 for the second, and so on, cast to
                // ObscuredInt to fit the field.
                Set(car, "carClass", (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(i + 1));
                string comment;
                // Only a car named london gets a comment.
                if (comments.TryGetValue(car.name, out comment)) Set(car, "comment", (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)comment);
                var inApp = ScriptableObject.CreateInstance<InAppItem>();
                inApp.name = car.name;
                // Each product id is "car_" plus the car name, the same scheme Fest uses for its
                // cars.
                inApp.productMarketId = "car_" + car.name;
                inApp.productName = car.Title;
                inApps.Add(new CarStore.CarInApp { car = car, inAppInfo = inApp });
            }
            // The CarStore receives the whole list at once.
            Set(Go("CarStore", null).AddComponent<CarStore>(), "carInApps", inApps);
            // Every car except one named carabineri may be announced.
            Set(Go("PlayerCarAnnounceManager", null).AddComponent<PlayerCarAnnounceManager>(), "carsForAnnounce", cars.FindAll(a => a.name != "carabineri"));

            var randomItem = Go("RandomCar", null).AddComponent<RandomCarItem>();
            Set(randomItem, "title", "Random car");
            var restoreItem = Go("RestorePurchases", null).AddComponent<RestorePurchaseItem>();
            Set(restoreItem, "title", "Restore purchases");
            // These two items are built once, marked as prefabs and handed to the car select
            // builder.
            Engine.MarkPrefab(randomItem.gameObject);
            Engine.MarkPrefab(restoreItem.gameObject);

            ScreenSetup[typeof(MainScreen)] = screen => {
                // The main screen's garage button opens the CarSelect screen, next to three labels
                // for the car name, top score and player name.
                var garage = Go("GarageButton", screen.transform, typeof(BoxCollider), typeof(ScreenButton));
                Set(garage.GetComponent<ScreenButton>(), "screen", ScreenType.CarSelect);
                Go("CarNameLabel", screen.transform, typeof(UILabel), typeof(CarNameLabel));
                Go("TopScoreLabel", screen.transform, typeof(UILabel), typeof(TopScoreLabel));
                Go("PlayerNameLabel", screen.transform, typeof(UILabel), typeof(PlayerNameLabel));
            };
            ScreenSetup[typeof(CarSelectScreen)] = screen => SetUpCarSelect(screen, randomItem, restoreItem);
            ScreenSetup[typeof(SlotMachineScreen)] = screen => {
                Go("UnlockedCarNameLabel", screen.transform, typeof(UILabel), typeof(UnlockedCarNameLabel));
                var icon = Go("PrizeIcon", screen.transform, typeof(UITexture), typeof(PrizeIcon));
                icon.GetComponent<UITexture>().mainTexture = new Texture2D(64, 64) { name = "prize_random" };
            };
            View.AreaLines.Add(GarageLine);
            View.AreaLines.Add(PicturesLine);
        }

        private static void SetUpCarSelect(IScreen screen, Store3DItem randomItem, Store3DItem restoreItem) {
            var t = screen.transform;
            // _deltaX maps -1..1 straight onto -8..8, so 0.5 gives 4. _scale is 1 at 0 and 0.6 at
            // -1 and 1.
            Set(screen, "_deltaX", AnimationCurve.Linear(-1f, -8f, 1f, 8f));
            Set(screen, "_scale", new AnimationCurve(new Keyframe(-1f, 0.6f), new Keyframe(0f, 1f), new Keyframe(1f, 0.6f)));
            var scroll = Go("carList", t, typeof(UIPanel), typeof(UIScrollView)).GetComponent<UIScrollView>();
            var grid = Go("carListGrid", scroll.transform, typeof(UIGrid), typeof(UICenterOnChild)).GetComponent<UIGrid>();
            // Grid cells are 200 units wide.
            grid.cellWidth = 200f;
            Set(screen, "_carListScrollView", scroll);
            Set(screen, "_carListGrid", grid);
            var drag = Go("carListDrag", t, typeof(BoxCollider), typeof(CarListDrag)).GetComponent<CarListDrag>();
            drag.scrollView = scroll;
            drag.grid = grid;
            Set(screen, "carListDrag", drag.gameObject);
            Set(screen, "_carListFadeNode", Go("carListFade", t, typeof(UIWidget), typeof(AnimatedColor)).GetComponent<AnimatedColor>());
            Set(screen, "colliderPopUp", Go("colliderPopUp", t, typeof(BoxCollider)));
            // The price shows on the buy button, so it hides with it.
            var buy = Go("_buyCarButton", t, typeof(BoxCollider)).AddComponent<UIButton>();
            Set(screen, "_buyCarButton", buy);
            Set(screen, "_buyCarPriceTxt", Go("_buyCarPriceTxt", buy.transform).AddComponent<UILabel>());

            // Each stats bar has nine segments named 1 to 9.
            var indicators = Go("indicators", t);
            // GarageLine counts the active ones among these nine segments.
            foreach (var bar in new[] { "_speedIndicatorRoot", "_hpIndicatorRoot", "_agilityIndicatorRoot", "_rarityIndicatorRoot" }) {
                var root = Go(bar, indicators.transform);
                for (int i = 1; i <= 9; i++) Go(i.ToString(), root.transform);
                Set(screen, bar, root);
            }
            Set(screen, "_indicatorsRoot", indicators);
            var about = Go("defaultAboutLabel", t).AddComponent<UILabel>();
            about.text = "Locked: win it in the slot machine or buy it";
            Set(screen, "defaultAboutLabel", about);
            FillUi(Go("WidgetUnlockCar", t).AddComponent<WidgetUnlockCar>());

            // The loading overlay shown while the store works; its camera is off until shown.
            var loading = Go("loadingScreen", t).AddComponent<CarSelectLoading>();
            Set(loading, "_animator", Go("animator", loading.transform, typeof(Animator)).GetComponent<Animator>());
            Set(loading, "_camera", Go("camera", loading.transform, typeof(Camera)).GetComponent<Camera>());
            Set(loading, "_colliderRoot", Go("colliders", loading.transform, typeof(BoxCollider)));
            Set(screen, "loadingScreen", loading);
            Set(screen, "randomCarItemPrefab", randomItem);
            Set(screen, "restorePurchasesItemPrefab", restoreItem);
        }

        // The centred garage entry as the player sees it: tinted when locked, and its stats bars.
        private static string GarageLine() {
            // Null unless the current screen is a CarSelectScreen with a selected entry.
            var screen = ScreenController.instance != null ? ScreenController.instance.currentScreen as CarSelectScreen : null;
            var entry = screen != null ? (GameObject)Get(screen, "currentSelectionObject") : null;
            if (entry == null) return null;
            var sb = new StringBuilder("garage: ").Append(entry.name);
            var renderer = entry.GetComponentInChildren<CarRenderer>(true);
            // A white tint counts as unlocked, and any other tint as locked.
            if (renderer != null) sb.Append(renderer.colorTint == Color.white ? " unlocked" : " locked (tinted)");
            // Bars are listed only while the indicators root is active. Each shows its active
            // segments out of nine, so 6 active gives "speed 6/9".
            if (((GameObject)Get(screen, "_indicatorsRoot")).activeSelf) {
                foreach (var bar in new[] { "speed", "hp", "agility", "rarity" }) {
                    int n = 0;
                    foreach (Transform segment in ((GameObject)Get(screen, "_" + bar + "IndicatorRoot")).transform) if (segment.gameObject.activeSelf) n++;
                    sb.Append(", ").Append(bar).Append(' ').Append(n).Append("/9");
                }
            }
            return sb.ToString();
        }

        // The pictures the prize and announcement screens show (a car rendered to a texture, the prize icon).
        private static string PicturesLine() {
            var screen = ScreenController.instance != null ? ScreenController.instance.currentScreen : null;
            // Only the slot machine and new-car screens are read. Each enabled UITexture that has
            // a texture is listed by its object name and texture name.
            if (!(screen is SlotMachineScreen || screen is NewCarAvailableScreen)) return null;
            var pictures = new List<string>();
            foreach (var tex in screen.GetComponentsInChildren<UITexture>()) {
                if (tex.enabled && tex.mainTexture != null) pictures.Add(tex.name + " \"" + tex.mainTexture.name + "\"");
            }
            return pictures.Count > 0 ? "pictures: " + string.Join(", ", pictures) : null;
        }
    }
}
