/*
 * Drives the game through a GameHost with text commands such as tap, swipe, wait and key escape,
 * and checks the text view each command returns. State is arranged or read directly on the shared
 * PlayerProfile and PlayerCarLibrary singletons. Each test starts a new player through
 * Play.ToMainScreen and then reaches the screen it checks: the garage carousel, the slot machine,
 * the new-car announcement or the buy-open screen. CenterOn and Buttons read the carousel and its
 * button row, LockedCar picks a test car, and OpenSlotMachine opens the prize screen without
 * playing a run.
 */
using System;
using System.Linq;
using Host;
using Xunit;

namespace Tests
{
    public class GarageTests
    {
        /// <summary>
        /// Both properties read the singleton on every access instead of caching it, so a test that
        /// starts a second host gets the instance current at that moment.
        /// </summary>
        private static PlayerProfile profile { get { return PlayerProfile.instance; } }
        private static PlayerCarLibrary library { get { return PlayerCarLibrary.instance; } }

        // Swipes back to the start of the list (the random-car item), then on until the entry shows.
        private static string CenterOn(GameHost host, string title) {
            var view = host.Look();
            // Each loop stops after 12 swipes, so a missing title fails the assert below instead
            // of swiping for ever.
            for (int i = 0; i < 12 && !view.Contains("_carNameTxt \"Random car\""); i++) view = Play.Do(host, "swipe right");
            for (int i = 0; i < 12 && !view.Contains("_carNameTxt \"" + title + "\""); i++) view = Play.Do(host, "swipe left");
            Assert.Contains("_carNameTxt \"" + title + "\"", view);
            return view;
        }

        private static string[] Buttons(string view) {
            // Takes the first line beginning "buttons:", drops those 8 characters, splits on
            // commas and trims, so "buttons: a, b" gives ["a","b"]. Callers then test exact names,
            // not substrings of the whole view. First throws if the view has no such line.
            return view.Split('\n').First(l => l.StartsWith("buttons:")).Substring(8).Split(',').Select(b => b.Trim()).ToArray();
        }

        /// <summary>
        /// The first car in prefab order that is still locked and can be won in the quiz. It throws
        /// if every such car is unlocked.
        /// </summary>
        private static string LockedCar() { return library.CarsPrefabs.First(c => profile.IsCarLocked(c.name) && c.canWinInQuiz).name; }

        private static string OpenSlotMachine(GameHost host) {
            // As the result screen's win-prize button does.
            ScreenController.instance.SelectScreen<SlotMachineScreen>();
            // The wait gives the screen switch half a second before the view is read.
            return Play.Do(host, "wait 0.5");
        }

        [Fact]
        public void BrowsingTheGarageShowsEachEntryWithItsLockStateAndButtons() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "tap GarageButton");
            Assert.Contains("screen: CarSelectScreen", view);
            Assert.Contains("_carNameTxt \"" + library.GetTitle(profile.SelectedCar) + "\"", view);
            // A new player owns only the free car, so the index and the unlocked count both read 1
            // of the library's total.
            Assert.Contains("_currentCarIndexTxt \"1/" + library.Cars.Count + "\"", view);
            Assert.Contains("unlockCarTxt \"1/" + library.Cars.Count + "\"", view);
            Assert.Contains(profile.SelectedCar + " unlocked, speed 1/9", view);

            // The walk starts at the random-car item and goes left past Restore purchases, then
            // through the prefabs in library order.
            view = CenterOn(host, "Random car");
            Assert.Contains("randomCarBtn", view);
            Assert.DoesNotContain("defaultAboutLabel", view);
            view = Play.Do(host, "swipe left");
            Assert.Contains("_carNameTxt \"Restore purchases\"", view);
            Assert.Contains("restorePurchasesBtn", view);
            foreach (var car in library.CarsPrefabs) {
                view = Play.Do(host, "swipe left");
                Assert.Contains("_carNameTxt \"" + car.Title + "\"", view);
                bool locked = profile.IsCarLocked(car.name);
                // A select button appears only on unlocked cars. Locked cars show tinted with the
                // default about label instead.
                Assert.Equal(!locked, Buttons(view).Contains("_selectCarButton"));
                Assert.Equal(locked, view.Contains(car.name + " locked (tinted)"));
                Assert.Equal(locked, view.Contains("defaultAboutLabel"));
                // The buy button and its price appear only for locked cars that are sold in the
                // store.
                Assert.Equal(locked && car.canBuyInStore, Buttons(view).Contains("_buyCarButton"));
                Assert.Equal(locked && car.canBuyInStore, view.Contains("_buyCarPriceTxt"));
            }
            // London is still locked for a new player, so its entry shows the default label.
            Assert.Contains("defaultAboutLabel", CenterOn(host, "London"));
            Assert.Contains("screen: MainScreen", Play.Do(host, "key escape"));
        }

        [Fact]
        public void SelectingAnUnlockedCarDrivesItInTheNextRun() {
            var host = Play.ToMainScreen();
            var other = LockedCar();
            // The car is unlocked in the profile directly, so no slot machine is needed to own a
            // second car.
            profile.UnlockCar(other, true);
            Play.Do(host, "tap GarageButton");
            CenterOn(host, library.GetTitle(other));
            var view = Play.Do(host, "tap _selectCarButton");
            Assert.Contains("screen: MainScreen", view);
            Assert.Contains("car " + other, view);
            // The player car's name only starts with the prefab name, because Unity appends
            // "(Clone)" to instantiated objects.
            Assert.StartsWith(other, GamePlay.playerCar.name);
            Play.Do(host, "wait 0.5", "tap TapToPlayButton");
            Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
            Assert.StartsWith(other, GamePlay.playerCar.name);
        }

        [Fact]
        public void ALockedCarCannotBeSelected() {
            var host = Play.ToMainScreen();
            var mine = profile.SelectedCar;
            var locked = LockedCar();
            Play.Do(host, "tap GarageButton");
            var view = CenterOn(host, library.GetTitle(locked));
            Assert.DoesNotContain("_selectCarButton", view);
            // Host.Execute reports a missing button as text instead of throwing, and the selection
            // and lock state stay unchanged.
            Assert.StartsWith("nothing to tap named _selectCarButton", Play.Do(host, "tap _selectCarButton"));
            Assert.Equal(mine, profile.SelectedCar);
            Assert.True(profile.IsCarLocked(locked));
        }

        [Fact]
        public void TheRandomCarIsAlwaysOneOfTheUnlockedCars() {
            var host = Play.ToMainScreen();
            // One extra unlock gives the random draw two cars to choose from, so eight draws can
            // test that a locked car never comes up.
            profile.UnlockCar(LockedCar(), true);
            Play.Do(host, "tap GarageButton");
            CenterOn(host, "Random car");
            for (int i = 0; i < 8; i++) {
                var view = Play.Do(host, "tap randomCarBtn", "wait 0.3");
                Assert.Contains("screen: MainScreen", view);
                Assert.True(profile.useRandomCar);
                var driven = GamePlay.playerCar.name.Replace("(Clone)", "");
                Assert.False(profile.IsCarLocked(driven), driven + " is locked");
                // The garage opens again on the random-car item.
                Assert.Contains("_carNameTxt \"Random car\"", Play.Do(host, "tap GarageButton"));
            }
            // The last draw is also played, so the random car is checked inside a run as well as
            // on the main screen.
            Assert.Contains("screen: GameplayScreen", Play.Do(host, "tap randomCarBtn", "wait 0.3", "tap TapToPlayButton"));
            Assert.False(profile.IsCarLocked(GamePlay.playerCar.name.Replace("(Clone)", "")));
        }

        [Fact]
        public void FiveHundredDonutsWinACarThatIsThenUnlockedInTheGarage() {
            var host = Play.ToMainScreen();
            var first = profile.SelectedCar;
            // ChangeDonuts adds to the balance. The 100 left after one win shows that a spin costs
            // 500 of these 600.
            profile.ChangeDonuts(600, true);
            var view = OpenSlotMachine(host);
            Assert.Contains("screen: SlotMashine", view);
            Assert.Contains("AgainButton", Buttons(view));
            view = Play.Do(host, "tap AgainButton", "wait 0.5");
            var won = profile.LastUnlockedCar;
            Assert.NotEqual(first, won);
            Assert.False(profile.IsCarLocked(won));
            Assert.Equal(100, profile.Donuts);
            Assert.Contains("carNameTxt \"" + library.GetTitle(won) + "\"", view);
            Assert.Contains("carTexture \"" + won + "\"", view);
            // With 100 donuts, below the 500 a spin costs, the Again button is gone.
            Assert.DoesNotContain("AgainButton", Buttons(view));

            view = Play.Do(host, "tap NextButton");
            Assert.Contains("screen: MainScreen", view);
            Assert.Contains("car " + won, view);
            view = Play.Do(host, "tap GarageButton");
            Assert.Contains("_carNameTxt \"" + library.GetTitle(won) + "\"", view);
            Assert.Contains(won + " unlocked", view);
            // The won car joins the first one, so the garage opens on it at index 2 with two cars
            // unlocked.
            Assert.Contains("_currentCarIndexTxt \"2/", view);
            Assert.Contains("unlockCarTxt \"2/" + library.Cars.Count + "\"", view);
        }

        [Fact]
        public void TheSlotMachineTakesDonutsOnlyWhenItUnlocksACar() {
            var host = Play.ToMainScreen();
            profile.ChangeDonuts(499, true);
            var view = OpenSlotMachine(host);
            Assert.DoesNotContain("AgainButton", Buttons(view));
            // With 499 donuts only the big button is offered. It closes the screen without
            // charging and without unlocking anything.
            view = Play.Do(host, "tap AgainBigButton", "wait 0.5");
            Assert.Contains("screen: MainScreen", view);
            Assert.Equal(499, profile.Donuts);
            Assert.Equal(1, profile.UnlockedCarCount);

            // The last car is won; the next draw finds none and closes as Next, selecting the car won.
            profile.ChangeDonuts(601, true);
            var last = LockedCar();
            foreach (var car in library.CarsPrefabs) if (car.name != last) profile.UnlockCar(car.name, true);
            view = OpenSlotMachine(host);
            Assert.Contains("AgainButton", Buttons(view));
            view = Play.Do(host, "tap AgainButton", "wait 0.5", "tap AgainButton", "wait 0.5");
            Assert.Contains("screen: MainScreen", view);
            Assert.Contains("car " + last, view);
            Assert.Equal(600, profile.Donuts);
        }

        [Fact]
        public void AfterAVersionChangeTheNewCarsAreAnnouncedOneByOne() {
            var folder = Play.NewDataFolder();
            // APP_VERSION is process-wide, so it is restored in the finally block. Setting it back
            // to null removes it when it was unset before.
            var before = Environment.GetEnvironmentVariable("APP_VERSION");
            try {
                // A first start in this folder records the current version before the version is
                // raised to 99.0.
                Play.ToMainScreen(folder).Quit();
                Environment.SetEnvironmentVariable("APP_VERSION", "99.0");
                var host = Play.Start(folder);
                // On a restart only laterBtn is tapped, because the free first car was already
                // given.
                var view = Play.Do(host, "wait 1", "tap laterBtn", "wait 0.5");
                Assert.Contains("screen: NewCarAvailableScreen", view);
                Assert.Contains("carTexture \"london\"", view);
                view = Play.Do(host, "tap nextBtn", "wait 0.5");
                Assert.Contains("carTexture \"tokyo\"", view);
                view = Play.Do(host, "tap nextBtn");
                Assert.Contains("screen: CarSelectScreen", view);
                Assert.Contains("_carNameTxt \"Tokyo\"", view);
                Assert.Contains("screen: MainScreen", Play.Do(host, "key escape"));
                host.Quit();

                // Once per version.
                host = Play.Start(folder);
                Assert.Contains("screen: MainScreen", Play.Do(host, "wait 1", "tap laterBtn", "wait 1"));
            } finally {
                Environment.SetEnvironmentVariable("APP_VERSION", before);
            }
        }

        [Fact]
        public void TheBuyOpenScreenLeadsToTheGarage() {
            var host = Play.ToMainScreen();
            // As a fest's advert opens it.
            ScreenController.instance.SelectScreen<BuyOpenScreen>();
            var view = Play.Do(host, "wait 0.5");
            Assert.Contains("goBtn", view);
            view = Play.Do(host, "tap goBtn");
            Assert.Contains("screen: CarSelectScreen", view);
            Assert.Contains("screen: MainScreen", Play.Do(host, "key escape"));
        }

        [Fact]
        public void InfoLabelsAndThePrizeIconShowTheSavedValues() {
            var folder = Play.NewDataFolder();
            var host = Play.ToMainScreen(folder);
            var car = profile.SelectedCar;
            profile.TopScore = 1234;
            // Save is called before Quit so the new top score is on disk for the restart in the
            // same folder.
            profile.Save();
            host.Quit();

            host = Play.Start(folder);
            var view = Play.Do(host, "wait 1", "tap laterBtn");
            Assert.Contains("CarNameLabel \"" + library.GetTitle(car) + "\"", view);
            Assert.Contains("TopScoreLabel \"1234\"", view);
            view = OpenSlotMachine(host);
            Assert.Contains("UnlockedCarNameLabel \"" + library.GetTitle(car) + "\"", view);
            Assert.Contains("PrizeIcon \"prize_random\"", view);
            // The profile holds no donuts for a spin here, so Next closes the slot machine.
            Play.Do(host, "tap NextButton");

            // A fest quest sets the car the next prize gives.
            PlayerPrize.needOpenCar = LockedCar();
            Assert.Contains("PrizeIcon \"" + PlayerPrize.needOpenCar + "_icon\"", OpenSlotMachine(host));
        }
    }
}
