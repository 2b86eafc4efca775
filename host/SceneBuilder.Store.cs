/*
 * Builds the in-app store for a scene. It first resets the store classes' static state through
 * reflection. It then makes two car packs and two donut offers from the car store's own in-app
 * entries, fills market prices keyed by product id, and hands the three stores to an initializer.
 * Screen-specific parts are stored as ScreenSetup hooks, and the offer widget's tap as a
 * WidgetSetup hook, to run later while screens and widgets are built; these hooks capture the same
 * pack and offer objects the stores hold. OfferLine reports the offer widget's state.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Soomla.Store;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        // The in-app store: the goods (the garage's cars, two car packs, two donut offers) and the
        // market's prices for them, the store set-up, the sale and pack-list screens, the timed
        // donut offer with its widget and screen, restore purchases and the no-internet dialog.
        static partial void BuildStore() {
            // A new scene starts as a new process would: no goods registered, nothing listening.
            foreach (var type in new[] { typeof(InAppStore), typeof(StoreEvents), typeof(SoomlaStore), typeof(CarStore), typeof(OfferCarPackStore), typeof(OfferDonutStore) }) {
                // Every static field of a delegate type, public or not, is set to null, so
                // listeners from an earlier scene are dropped; other static fields keep their
                // values unless they are reset below.
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
                }
            }
            ((Dictionary<string, PurchasableVirtualItem>)typeof(InAppStore).GetField("inapps", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            // Together with the cleared inapps dictionary, these lines put InAppStore's registry,
            // init flag, assets and restore-by-user flag back to empty, false, null and false.
            typeof(InAppStore).GetField("inited", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            typeof(InAppStore).GetProperty("storeAssets").SetValue(null, null);
            typeof(InAppStore).GetProperty("isCallForRestorePurchaseByUser").SetValue(null, false);
            // The pack list screen's static selection starts back at Hit.
            CarPackListScreen.showType = CarPackListScreen.PackType.Hit;

            // Uses the first CarStore found among loaded objects; its carInApps list supplies the
            // cars' in-app items.
            var carStore = Resources.FindObjectsOfTypeAll<CarStore>()[0];
            var carInApps = (List<CarStore.CarInApp>)Get(carStore, "carInApps");
            // Looks a car up by its object name: car("london") is the inAppInfo of the entry whose
            // car is named london, so each name used below needs a matching entry.
            Func<string, InAppItem> car = name => carInApps.Find(a => a.car.name == name).inAppInfo;
            // One car item can sit in both packs; london and tokyo are in hit and in national.
            var hit = Pack("pack_hit", "Hit pack", car("london"), car("tokyo"));
            var national = Pack("pack_national", "National pack", car("carabineri"), car("london"), car("tokyo"));
            var packStore = Go("OfferCarPack", null, typeof(OfferCarPack)).AddComponent<OfferCarPackStore>();
            Set(packStore, "carPackInApps", new List<InAppCarPack> { hit, national });
            // Each offer's id is also its object name and market id, so "donuts_bag" matches its
            // price key below.
            var bag = Donuts("donuts_bag", "Bag of donuts", 1000);
            var truck = Donuts("donuts_truck", "Truck of donuts", 5000);
            var donutStore = Go("OfferDonutStore", null).AddComponent<OfferDonutStore>();
            Set(donutStore, "donutOffers", new List<InAppDonut> { bag, truck });

            // The market's prices; every car costs the same, the fests' cars too (they join the car
            // store later, before the screens are built).
            var prices = SoomlaStore.s_MarketPrices;
            // The shared table is emptied first, so prices from an earlier scene do not carry
            // over.
            prices.Clear();
            prices["pack_hit"] = 2.99;
            prices["pack_national"] = 3.99;
            prices["donuts_bag"] = 0.99;
            prices["donuts_truck"] = 2.99;
            ScreenSetup[typeof(CarSelectScreen)] = screen => {
                // The loop reads carInApps when the screen is built, not now; the screen's loading
                // overlay is reached through its loadingScreen's _colliderRoot.
                foreach (var c in carInApps) prices[c.inAppInfo.productMarketId] = 1.99;
                var loading = (CarSelectLoading)Get(screen, "loadingScreen");
                Loading((GameObject)Get(loading, "_colliderRoot"));
            };

            Go("InAppStore", null, typeof(InAppStore));
            var initializer = Go("InAppStoreInitializer", null).AddComponent<InAppStoreInitializer>();
            // The initializer gets store version 1 and the car, donut-offer and car-pack stores
            // built above.
            initializer.storeVersion = 1;
            Set(initializer, "carStore", carStore);
            Set(initializer, "offerDonutsStore", donutStore);
            Set(initializer, "offerCarPackStore", packStore);
            Go("NoInternetConnectionDialog", null, typeof(NoInternetConnectionDialog));
            var restore = Go("AndroidRestorePurchaseDialog", null).AddComponent<AndroidRestorePurchaseDialog>();
            // The restore dialog gets one title for success and one for failure.
            Set(restore, "messageTitleOk", "Purchases restored");
            Set(restore, "messageTitleFail", "Purchases could not be restored");

            // Three runs after a car unlock start the offer, which then runs two hours.
            var offer = Resources.FindObjectsOfTypeAll<OfferDonuts>()[0];
            Set(offer, "levelsPlayedRepeatCount", 3);
            Set(offer, "hoursLimit", 2);

            ScreenSetup[typeof(OfferCarPackScreen)] = screen => {
                // The prefix names the objects: "hit" gives hitPack, hitBuyBtn, hitPriceLbl,
                // hitDiscountLbl and hitOwnedLbl; buttonsBuy keeps hit before national.
                var hitBlock = PackBlock(screen.transform, "hit", hit);
                var nationalBlock = PackBlock(screen.transform, "national", national);
                InfoButton(hitBlock.transform, "hit", CarPackListScreen.PackType.Hit);
                InfoButton(nationalBlock.transform, "national", CarPackListScreen.PackType.National);
                Set(screen, "buttonsBuy", new[] { hitBlock, nationalBlock });
                Set(screen, "loading", Loading(Go("loading", screen.transform)));
            };
            ScreenSetup[typeof(CarPackListScreen)] = screen => {
                var packs = new List<CarPackListScreen.Pack>();
                foreach (var entry in new[] { Tuple.Create(CarPackListScreen.PackType.Hit, hit), Tuple.Create(CarPackListScreen.PackType.National, national) }) {
                    // The prefix is the enum name in lower case, so PackType.Hit makes the same
                    // "hitPack" names as the offer screen; each Pack holds that block's object and
                    // button.
                    var block = PackBlock(screen.transform, entry.Item1.ToString().ToLowerInvariant(), entry.Item2);
                    var pack = new CarPackListScreen.Pack();
                    Set(pack, "_type", entry.Item1);
                    Set(pack, "go", block.gameObject);
                    Set(pack, "_button", block);
                    packs.Add(pack);
                }
                // The screen takes an array, so the list is copied with ToArray.
                Set(screen, "packs", packs.ToArray());
                Set(screen, "loading", Loading(Go("loading", screen.transform)));
            };
            ScreenSetup[typeof(OfferDonutsScreen)] = screen => {
                // The remaining time is placed into "Ends in {0}".
                Set(screen, "timeLabel", FormatLabel(screen.transform, "timeLabel", "Ends in {0}"));
                Set(screen, "buttonsBuy", new[] { DonutBlock(screen.transform, "bag", bag), DonutBlock(screen.transform, "truck", truck) });
                Set(screen, "loading", Loading(Go("loading", screen.transform)));
            };
            // The restore button gets a collider and a UIButton alongside its own component.
            ScreenSetup[typeof(OptionsScreen)] = screen => Go("RestorePurchaseButton", screen.transform, typeof(BoxCollider), typeof(UIButton), typeof(RestorePurchaseButton));
            // The offer widget takes the tap itself and opens the offer screen.
            WidgetSetup.Add(root => {
                // The true argument includes inactive objects, so the widget is found even when
                // hidden.
                var widget = root.GetComponentInChildren<WidgetOffer>(true);
                Set(widget, "collider", widget.gameObject.AddComponent<BoxCollider>());
                Set(widget.gameObject.AddComponent<ScreenButton>(), "screen", ScreenType.OfferDonuts);
            });
            View.AreaLines.Add(OfferLine);
        }

        private static InAppCarPack Pack(string id, string title, params InAppItem[] cars) {
            var pack = ScriptableObject.CreateInstance<InAppCarPack>();
            // The id is both the object name and the market id, the key used in the price table.
            pack.name = pack.productMarketId = id;
            pack.productName = title;
            // cars keeps argument order, which PackBlock follows in its label.
            pack.cars = cars;
            return pack;
        }

        private static InAppDonut Donuts(string id, string title, int donuts) {
            var offer = ScriptableObject.CreateInstance<InAppDonut>();
            offer.name = offer.productMarketId = id;
            offer.productName = title;
            offer.donuts = donuts;
            return offer;
        }

        // The overlay a screen shows while the store works.
        private static GameObject Loading(GameObject loading) {
            // Returns its argument, so a screen hook can pass a fresh object inline and keep the
            // result.
            Go("loadingLbl", loading.transform).AddComponent<UILabel>().text = "Connecting to the store...";
            return loading;
        }

        private static FormatLabel FormatLabel(Transform parent, string name, string format) {
            // The object starts with a UILabel, and FormatLabel is added with its format string,
            // for example "-{0}%" for a discount.
            var label = Go(name, parent, typeof(UILabel)).AddComponent<FormatLabel>();
            Set(label, "format", format);
            return label;
        }

        // A pack's block: its cars, then the buy button with the price and discount, or "Owned".
        private static OfferCarPackBuyButton PackBlock(Transform parent, string prefix, InAppCarPack pack) {
            var block = Go(prefix + "Pack", parent).AddComponent<OfferCarPackBuyButton>();
            var titles = new List<string>();
            foreach (var c in pack.cars) titles.Add(c.productName);
            // The label joins the pack title and its cars' product names: "Hit pack: " followed by
            // both cars' productName values separated by ", ".
            Go(prefix + "CarsLbl", block.transform).AddComponent<UILabel>().text = pack.productName + ": " + string.Join(", ", titles);
            var button = Go(prefix + "BuyBtn", block.transform, typeof(BoxCollider)).AddComponent<UIButton>();
            Set(block, "inApp", pack);
            Set(block, "buyBtn", button);
            // buyBtn and buttonGO are the same button, once as a component and once as an object.
            // The price and discount labels sit under it, while the owned label is a sibling held
            // as completeGO.
            Set(block, "buttonGO", button.gameObject);
            Set(block, "priceLbl", Go(prefix + "PriceLbl", button.transform).AddComponent<UILabel>());
            Set(block, "discountLabel", FormatLabel(button.transform, prefix + "DiscountLbl", "-{0}%"));
            var owned = Go(prefix + "OwnedLbl", block.transform);
            owned.AddComponent<UILabel>().text = "Owned";
            Set(block, "completeGO", owned);
            return block;
        }

        private static void InfoButton(Transform parent, string prefix, CarPackListScreen.PackType type) {
            // Each info button is tagged with the pack type it stands for.
            var info = Go(prefix + "Info", parent).AddComponent<OfferCarPackInfoButton>();
            Set(info, "type", type);
            Set(info, "infoBtn", Go(prefix + "InfoBtn", info.transform, typeof(BoxCollider)).AddComponent<UIButton>());
        }

        private static OfferDonutsBuyButton DonutBlock(Transform parent, string prefix, InAppDonut offer) {
            // Same layout as a pack block, but with no car list or owned label; its count label
            // formats "{0} donuts".
            var block = Go(prefix + "Offer", parent).AddComponent<OfferDonutsBuyButton>();
            var button = Go(prefix + "BuyBtn", block.transform, typeof(BoxCollider)).AddComponent<UIButton>();
            Set(block, "inApp", offer);
            Set(block, "buyBtn", button);
            Set(block, "priceLbl", Go(prefix + "PriceLbl", button.transform).AddComponent<UILabel>());
            Set(block, "countLbl", FormatLabel(block.transform, prefix + "CountLbl", "{0} donuts"));
            return block;
        }

        // The offer widget as the player sees it: on with its timer while the offer runs.
        private static string OfferLine() {
            // Reads the controller's _widgetOffer only when a ScreenController instance exists.
            var widget = ScreenController.instance != null ? (WidgetOffer)Get(ScreenController.instance, "_widgetOffer") : null;
            // Returns null, meaning no line, when the widget is missing or inactive in the
            // hierarchy.
            if (widget == null || !widget.gameObject.activeInHierarchy) return null;
            var on = ((Animator)Get(widget, "animWidget")).GetBool("on");
            // The animator's "on" flag decides the text; when it is on, the timer label's text
            // follows "offer widget: on ".
            return "offer widget: " + (on ? "on " + ((UILabel)Get(widget, "timerLabel")).text : "off");
        }
    }
}
