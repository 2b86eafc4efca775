/*
 * Drives the game through a GameHost, sending Play.Do command strings and asserting on the text
 * view each command returns, to cover car and pack purchases, restoring purchases, the donut offer
 * and the offline case. Every test builds its own host. A purchase is completed by calling
 * SoomlaStore.CompletePurchaseForTest between the buy tap and a wait; a buy tap with no such call
 * is left to end unpaid. Results are checked both in the view and through the PlayerProfile
 * singleton. The helpers walk the garage carousel and play crash-ended runs, so later steps start
 * from a known screen.
 */
using System;
using System.Linq;
using Host;
using Soomla.Store;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Read on each use rather than cached, so it always gives whichever PlayerProfile.instance
        /// is current, including after a host restart.
        /// </summary>
        private static PlayerProfile profile { get { return PlayerProfile.instance; } }

        // The offer widget's timer just after the start (the timer runs on the clock).
        private const string OfferOn = "offer widget: on (01:59:5.|02:00:00)";

        /// <summary>
        /// First throws if the view has no "buttons:" line. "buttons: " with nothing after it means
        /// nothing can be tapped, as while the store is loading.
        /// </summary>
        private static string Buttons(string view) { return view.Split('\n').First(l => l.StartsWith("buttons:")); }

        private static string LockedCar() {
            // Takes the first locked, buyable car in library order. This throws once every buyable
            // car is unlocked.
            return PlayerCarLibrary.instance.CarsPrefabs.First(c => profile.IsCarLocked(c.name) && c.canBuyInStore).name;
        }

        // The garage, centred on the car with that name, or on the item with that title.
        private static string GarageOn(GameHost host, string car) {
            // The `is var t` pattern always matches, so only the empty check decides. An empty
            // title falls back to the raw name, which lets items such as "Restore purchases" be
            // found by their label.
            var title = "_carNameTxt \"" + (PlayerCarLibrary.instance.GetTitle(car) is var t && t != "" ? t : car) + "\"";
            var view = Play.Do(host, "tap GarageButton");
            // First swipes right until "Random car" shows, giving a fixed start, then swipes left
            // toward the title. Each loop stops after 8 swipes, and the assert below then fails.
            for (int i = 0; i < 8 && !view.Contains("\"Random car\""); i++) view = Play.Do(host, "swipe right");
            for (int i = 0; i < 8 && !view.Contains(title); i++) view = Play.Do(host, "swipe left");
            Assert.Contains(title, view);
            return view;
        }

        // Runs ended by the penalty car, back to the main screen.
        private static string Runs(GameHost host, int count) {
            string view = null;
            for (int i = 0; i < count; i++) {
                Play.Do(host, "tap TapToPlayButton", "wait 0.5");
                // A run that sets a best shows BestScreen first, and that screen must be left with
                // "next" before restartBtn is reachable.
                if (Play.Crash(host).Contains("screen: BestScreen")) Play.Do(host, "tap next");
                view = Play.Do(host, "tap restartBtn", "wait 0.5");
                Assert.Contains("screen: MainScreen", view);
            }
            // Returns the view after the last run, or null when count is 0.
            return view;
        }

        [Fact]
        public void BuyingALockedCarShowsTheLoadingEndsCancelledAndUnlocksItOncePaid() {
            var host = Play.ToMainScreen();
            var car = LockedCar();
            Assert.Contains("_buyCarPriceTxt \"$1.99\"", GarageOn(host, car));
            // With no purchase completed, the store's loading label hides every button. After 2 s
            // it is gone and the car is still locked.
            var view = Play.Do(host, "tap _buyCarButton");
            Assert.Contains("loadingLbl \"Connecting to the store...\"", view);
            Assert.Equal("buttons: ", Buttons(view));
            view = Play.Do(host, "wait 2");
            Assert.DoesNotContain("loadingLbl", view);
            Assert.Contains("_buyCarButton", Buttons(view));
            Assert.Contains(car + " locked", view);
            Assert.True(profile.IsCarLocked(car));

            Play.Do(host, "tap _buyCarButton");
            // The product id is "car_" plus the car's name. After payment, colliderPopUp leads the
            // buttons and must be tapped before the select button shows.
            SoomlaStore.CompletePurchaseForTest("car_" + car);
            view = Play.Do(host, "wait 2");
            Assert.False(profile.IsCarLocked(car));
            Assert.StartsWith("buttons: colliderPopUp", Buttons(view));
            view = Play.Do(host, "tap colliderPopUp", "wait 0.5");
            Assert.Contains("_selectCarButton", Buttons(view));
            Assert.Contains(car + " unlocked", view);
        }

        [Fact]
        public void RestoringPurchasesFindsNothingAndSaysSo() {
            var host = Play.ToMainScreen();
            // Taken before the restore, to show that restoring with nothing bought unlocks no car.
            var unlocked = profile.UnlockedCarCount;
            GarageOn(host, "Restore purchases");
            var view = Play.Do(host, "tap restorePurchasesBtn", "wait 0.5");
            Assert.Contains("dialog: \"Purchases restored\" [OK]", view);
            Assert.DoesNotContain("loadingLbl", view);
            Assert.DoesNotContain("dialog:", Play.Do(host, "dialog yes"));
            Assert.Equal(unlocked, profile.UnlockedCarCount);

            // Leaves the garage and reaches the same restore dialog a second way, from the options
            // screen.
            Play.Do(host, "key escape", "tap OptionsButton");
            Assert.Contains("dialog: \"Purchases restored\"", Play.Do(host, "tap RestorePurchaseButton"));
        }

        [Fact]
        public void TheSaleShowsPricesAndDiscountsAndAPaidPackUnlocksItsCarsAndSelectsTheFirstNew() {
            var host = Play.ToMainScreen();
            GarageOn(host, LockedCar());
            var view = Play.Do(host, "tap saleBtn");
            Assert.Contains("screen: OfferCarPack", view);
            Assert.Contains("hitCarsLbl \"Hit pack: London, Tokyo\", hitPriceLbl \"$2.99\", hitDiscountLbl \"-24%\"", view);
            Assert.Contains("nationalPriceLbl \"$3.99\", nationalDiscountLbl \"-33%\"", view);
            Assert.Contains("loadingLbl", Play.Do(host, "tap hitBuyBtn"));
            view = Play.Do(host, "wait 2");
            Assert.Contains("screen: OfferCarPack", view);
            Assert.DoesNotContain("loadingLbl", view);
            Assert.True(profile.IsCarLocked("london") || profile.IsCarLocked("tokyo"));

            // Records which pack car was still locked, preferring london, because the first newly
            // unlocked car must end up selected.
            var first = profile.IsCarLocked("london") ? "london" : "tokyo";
            Play.Do(host, "tap hitBuyBtn");
            SoomlaStore.CompletePurchaseForTest("pack_hit");
            view = Play.Do(host, "wait 1");
            Assert.Contains("screen: CarSelectScreen", view);
            Assert.False(profile.IsCarLocked("london") || profile.IsCarLocked("tokyo"));
            Assert.Equal(first, profile.SelectedCar);
            // As the garage's sale button opens it; no car may be left on sale.
            ScreenController.instance.SelectScreen<OfferCarPackScreen>();
            view = Play.Do(host, "wait 0.5");
            Assert.Contains("hitOwnedLbl \"Owned\"", view);
            Assert.DoesNotContain("hitBuyBtn", view);
            // The national buy button stays only while carabineri is still locked; the hit pack
            // covered London and Tokyo.
            Assert.Equal(profile.IsCarLocked("carabineri"), view.Contains("nationalBuyBtn"));
        }

        [Fact]
        public void ThePackListShowsOnePackAndBuysIt() {
            var host = Play.ToMainScreen();
            GarageOn(host, LockedCar());
            Play.Do(host, "tap saleBtn");
            var view = Play.Do(host, "tap nationalInfoBtn");
            Assert.Contains("screen: CarPackList", view);
            Assert.Contains("nationalCarsLbl \"National pack: Carabineri, London, Tokyo\", nationalPriceLbl \"$3.99\", nationalDiscountLbl \"-33%\"", view);
            Assert.DoesNotContain("hitCarsLbl", view);
            Play.Do(host, "tap nationalBuyBtn", "wait 2");
            // The unpaid buy leaves the count at 1; the paid pack below raises it to 3.
            Assert.Equal(1, profile.UnlockedCarCount);

            Play.Do(host, "tap nationalBuyBtn");
            SoomlaStore.CompletePurchaseForTest("pack_national");
            view = Play.Do(host, "wait 1");
            Assert.Contains("screen: OfferCarPack", view);
            Assert.Equal(3, profile.UnlockedCarCount);
            // No pack has a new car left.
            Assert.Contains("hitOwnedLbl", view);
            Assert.Contains("nationalOwnedLbl", view);
            Assert.DoesNotContain("BuyBtn", view);
        }

        [Fact]
        public void TheDonutOfferStartsOnTheThirdRunAndAPaidOfferCreditsItsDonutsOnce() {
            var host = Play.ToMainScreen();
            // The first two runs leave the widget off, and the third turns it on.
            Assert.Contains("offer widget: off", Runs(host, 2));
            var view = Runs(host, 1);
            // OfferOn is a regex. It accepts 01:59:5x or 02:00:00, since the clock may have ticked
            // after the offer started.
            Assert.Matches(OfferOn, view);
            Assert.Contains("WidgetOffer", Buttons(view));
            view = Play.Do(host, "tap WidgetOffer");
            Assert.Contains("screen: OfferDonuts", view);
            Assert.Matches("timeLabel \"Ends in (01:59:5.|02:00:00)", view);
            Assert.Contains("bagPriceLbl \"$0.99\", bagCountLbl \"1000 donuts\", truckPriceLbl \"$2.99\", truckCountLbl \"5000 donuts\"", view);
            view = Play.Do(host, "tap bagBuyBtn", "wait 2");
            Assert.Contains("screen: OfferDonuts", view);
            // The unpaid bag buy credits nothing.
            Assert.Equal(0, profile.Donuts);

            // A second tap while the market's sheet is open.
            Play.Do(host, "tap truckBuyBtn", "tap truckBuyBtn");
            SoomlaStore.CompletePurchaseForTest("donuts_truck");
            view = Play.Do(host, "wait 1");
            // The double tap and the single market completion credit 5000 once. The offer then
            // ends and the slot machine screen opens.
            Assert.Equal(5000, profile.Donuts);
            Assert.False(OfferDonuts.instance.isAvailable);
            Assert.Contains("screen: SlotMashine", view);
            // A later market purchase of the offer, with no purchase of the player's, credits nothing.
            SoomlaStore.CompletePurchaseForTest("donuts_truck");
            Assert.Equal(5000, profile.Donuts);
        }

        [Fact]
        public void WithoutNetworkABuyShowsTheNoInternetDialog() {
            // An offline host on a fresh data folder. The next line walks the opening screens by
            // hand rather than through Play.ToMainScreen.
            var host = new GameHost(new HostOptions { dataFolder = Play.NewDataFolder(), offline = true });
            Play.Do(host, "wait 1", "tap laterBtn", "tap NextButton", "wait 0.5");
            var car = LockedCar();
            GarageOn(host, car);
            var view = Play.Do(host, "tap _buyCarButton", "wait 0.5");
            Assert.Contains("dialog: \"No internet connection\" [OK]", view);
            Assert.Contains("_buyCarButton", Buttons(view));
            Assert.DoesNotContain("dialog:", Play.Do(host, "dialog yes"));
            view = Play.Do(host, "tap saleBtn", "tap hitBuyBtn");
            Assert.Contains("dialog: \"No internet connection\"", view);
            // No loading label is shown: the missing connection is reported without the connecting
            // step.
            Assert.DoesNotContain("loadingLbl", view);
            Assert.True(profile.IsCarLocked(car));
        }

        // Plays count only after a car is unlocked in the same start (the progress of an earlier
        // start is dropped); a running offer outlasts a restart, shows hours only while some are
        // left, and once its time is up ends and its progress starts over.
        [Fact]
        public void TheOfferTimerRules() {
            // One folder is shared by all three starts, so saved offer state carries across quits.
            var folder = Play.NewDataFolder();
            var host = Play.ToMainScreen(folder);
            Runs(host, 1);
            host.Quit();
            host = Play.Start(folder);
            Play.Do(host, "wait 1", "tap laterBtn", "wait 0.5");
            // The run from the first start is dropped, so two more runs still leave the widget
            // off.
            Assert.Contains("offer widget: off", Runs(host, 2));
            // Unlocking a car in this start makes its runs count, and three of them turn the offer
            // on.
            profile.UnlockCar(LockedCar(), true);
            Assert.Matches(OfferOn, Runs(host, 3));
            host.Quit();

            host = Play.Start(folder);
            Assert.Matches(OfferOn, Play.Do(host, "wait 1", "tap laterBtn", "wait 0.5"));
            // The stored start is moved 7170 s back. Against the two-hour length the widget starts
            // at (02:00:00), this leaves 30 s, shown as 00:29 or 00:30 with no hours.
            CachedKeyValueStorage.SetLong("OfferDonuts_startSeconds", DateTime.UtcNow.AddSeconds(-7170).ToBinary());
            Assert.Matches("offer widget: on 00:(29|30)\n", Play.Do(host, "wait 0.1"));
            // At a full 7200 s the offer ends, and both progress keys are reset.
            CachedKeyValueStorage.SetLong("OfferDonuts_startSeconds", DateTime.UtcNow.AddSeconds(-7200).ToBinary());
            var view = Play.Do(host, "wait 0.1");
            Assert.Contains("offer widget: off", view);
            Assert.DoesNotContain("WidgetOffer", Buttons(view));
            Assert.Equal(0, CachedKeyValueStorage.GetInt("OfferDonuts_playedTimes"));
            Assert.False(CachedKeyValueStorage.GetBool("OfferDonuts_unlockedAtLeastOneCar"));
        }
    }
}
