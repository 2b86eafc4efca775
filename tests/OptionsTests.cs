/*
 * Checks the options screen, the language chooser, the quit dialog, analytics output and music
 * selection against the host's text view. Persistence is tested by quitting and starting a new
 * host on the same data folder. Music tests read private MusicManager fields through
 * SceneBuilder.Get to work out the pitch or track the view should show.
 */
using System;
using System.Globalization;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OptionsTests
    {
        [Fact]
        public void SoundAndMusicSwitchesMuteTheAudioAndAreKept() {
            var folder = Play.NewDataFolder();
            var host = Play.ToMainScreen(folder);
            var view = Play.Do(host, "tap OptionsButton");
            // The switches line lists sound then music, and the audio line shows the effects mute
            // state with the clips played.
            Assert.Contains("switches: soundOn, musicOn", view);
            Assert.Contains("audio: sfx unmuted", view);
            view = Play.Do(host, "tap soundBtn", "tap musicBtn");
            Assert.Contains("switches: soundOff, musicOff", view);
            // Muting plays the disable sound before effects go silent, and the music line names
            // the normal track that was muted.
            Assert.Contains("MenuSoundDisable] | music muted [normalMusic", view);
            Assert.Contains("audio: sfx muted [", view);
            host.Quit();

            // Same folder, so the muted state read back here comes from the saved settings.
            host = Play.Start(folder);
            view = Play.Do(host, "wait 1", "tap laterBtn", "tap OptionsButton");
            Assert.Contains("switches: soundOff, musicOff", view);
            Assert.Contains("audio: sfx muted", view);
            view = Play.Do(host, "tap soundBtn", "tap musicBtn");
            Assert.Contains("switches: soundOn, musicOn", view);
            Assert.Contains("MenuSoundEnable] | music unmuted", view);
            Assert.Contains("audio: sfx unmuted [", view);
        }

        [Fact]
        public void ChoosingRussianRebuildsTheScreensInRussianAndIsKept() {
            var folder = Play.NewDataFolder();
            var host = Play.ToMainScreen(folder);
            var view = Play.Do(host, "tap OptionsButton", "tap languageBtn");
            Assert.Contains("screen: ChooseLanguageScreen", view);
            // Texts on the chooser switch language in place while the screen stays open.
            Assert.Contains("\"Drive the distance", view);
            view = Play.Do(host, "tap LanguageRU");
            Assert.Contains("screen: ChooseLanguageScreen", view);
            Assert.Contains("\"Проехать дистанцию", view);
            Assert.Equal(LocaleContainer.Lang.RU, LocaleContainer.Instance.Current);
            Assert.Contains("screen: MainScreen", Play.Do(host, "key escape", "key escape"));
            host.Quit();

            host = Play.Start(folder);
            // After the restart, the quit dialog in Russian shows the language was kept.
            view = Play.Do(host, "wait 1", "tap laterBtn", "key escape");
            Assert.Contains("\"Проехать дистанцию", view);
            Assert.Contains("dialog: \"Выйти из игры?\" [Да] [Нет]", view);
        }

        [Fact]
        public void BackOnTheMainScreenAsksBeforeQuitting() {
            var host = Play.ToMainScreen();
            // Escape on the options screen only goes back to the main screen; the dialog needs a
            // second escape from there.
            Assert.DoesNotContain("dialog:", Play.Do(host, "tap OptionsButton", "key escape"));
            var view = Play.Do(host, "key escape");
            Assert.Contains("dialog: \"Quit the game?\" [Yes] [No]", view);
            view = Play.Do(host, "dialog no", "wait 1");
            Assert.DoesNotContain("dialog:", view);
            Assert.Contains("screen: MainScreen", view);
            Assert.False(host.finished);
            // With no dialog open, "dialog yes" returns a message and does not quit.
            Assert.Equal("no dialog is open", host.Execute("dialog yes"));

            Play.Do(host, "key escape");
            Assert.Contains("the game quit", host.Execute("dialog yes"));
            Assert.True(host.finished);
        }

        [Fact]
        public void AnalyticsGetTheScreensAndButtonEvents() {
            var printed = new StringWriter();
            var console = Console.Out;
            // Console.Out is swapped to capture analytics prints and is restored in finally, so a
            // failing command cannot leave later output captured.
            Console.SetOut(printed);
            try {
                var host = new GameHost(new HostOptions { dataFolder = Play.NewDataFolder(), printAnalytics = true });
                // The host is built by hand to turn on printAnalytics, so the log-in and free-car
                // taps from Play.ToMainScreen are repeated here.
                Play.Do(host, "wait 1", "tap laterBtn", "tap NextButton", "tap OptionsButton", "tap vkInviteFriendsButton");
            } finally {
                Console.SetOut(console);
            }
            var lines = printed.ToString();
            Assert.Contains("[analytics] screen MainScreen", lines);
            Assert.Contains("[analytics] screen Options", lines);
            Assert.Contains("[analytics] event UserAction/InviteFriend//0", lines);
        }

        [Fact]
        public void ScreensPlayTheirSoundAndTogglesShowTheirState() {
            var host = Play.ToMainScreen();
            var view = Play.Do(host, "wait 1", "tap OptionsButton");
            Assert.Contains("audio: sfx unmuted [MenuTransition]", view);
            Play.Do(host, "tap languageBtn");
            var screen = ScreenController.instance.currentScreen;
            Assert.True(screen.transform.Find("LanguageEN").GetComponent<Animator>().GetBool("toggle"));
            Assert.False(screen.transform.Find("LanguageRU").GetComponent<Animator>().GetBool("toggle"));
        }

        // In a run the siren is on, so the pursuit music plays with its own pitch curve.
        [Fact]
        public void MusicPitchFollowsTheCarSpeedInARun() {
            var host = Play.ToMainScreen();
            Assert.Contains("pitch 1.00", Play.Do(host, "wait 1"));
            var view = Play.Do(host, "tap TapToPlayButton", "wait 3");
            var curve = (AnimationCurve)SceneBuilder.Get(MusicManager.instance, "playerCarSpeedToPitchPursuit");
            // The curve is evaluated at the car's current speed and formatted with two decimals in
            // the invariant culture, to match the view whatever the machine's locale. A value of
            // 1.234 becomes "1.23".
            var pitch = curve.Evaluate(GamePlay.playerCar.SpeedInKmH).ToString("0.00", CultureInfo.InvariantCulture);
            Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
            Assert.Contains("[pursuitMusic] pitch " + pitch, view);
        }

        // Road-event music comes first (the big donut's before the UFO's), then pursuit while the
        // siren is on, then the normal music, which goes on where it was left when it keeps its
        // position.
        [Fact]
        public void MusicIsChosenByPriority() {
            var host = Play.ToMainScreen();
            var events = new GameObject("RoadEvents");
            // Unity runs no Awake on an inactive object, so the added managers do nothing
            // themselves. They are only passed to MusicManager as event sources.
            events.SetActive(false);
            var ufo = events.AddComponent<UfoRoadEventManager>();
            var donut = events.AddComponent<BigDonutRoadEventManager>();
            ((MusicManager.MusicData)SceneBuilder.Get(MusicManager.instance, "normalMusic")).savePosition = true;
            Assert.Contains("music unmuted [normalMusic", Play.Do(host, "wait 1"));
            var left = ((AudioSource[])SceneBuilder.Get(MusicManager.instance, "bgmAudioSource"))[0];
            var clip = left.clip;
            var time = left.time;

            GamePlay.playerCar.NotifyOpponentAppear();
            Assert.Contains("[pursuitMusic]", Play.Do(host, "wait 1"));
            MusicManager.StartMusicRoadEvent(ufo);
            Assert.Contains("[ufoMusic]", Play.Do(host, "wait 1"));
            MusicManager.StartMusicRoadEvent(donut);
            Assert.Contains("[broccoliMusic]", Play.Do(host, "wait 1"));
            MusicManager.StopMusicRoadEvent(donut);
            Assert.Contains("[ufoMusic]", Play.Do(host, "wait 1"));
            MusicManager.StopMusicRoadEvent(ufo);
            Assert.Contains("[pursuitMusic]", Play.Do(host, "wait 1"));
            // A seed whose draw for the returning music is the other normal track, which the saved
            // one replaces; the saved track then plays on through the whole second.
            UnityEngine.Random.InitState(0);
            GamePlay.playerCar.NotifyOpponentDisappear();
            Assert.Contains("music unmuted [" + clip.name + "]", Play.Do(host, "wait 1"));
            var back = ((AudioSource[])SceneBuilder.Get(MusicManager.instance, "bgmAudioSource"))[0];
            // The saved track resumes at its noted time and then plays the one-second wait, so it
            // is about one second on, within 0.05.
            Assert.InRange(back.time, time + 0.95f, time + 1.05f);
        }
    }
}
