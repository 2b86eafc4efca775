/*
 * Sets up the options side of the built scene. It creates blank clips for any missing sound
 * effects, a second music track with speed-to-pitch curves, a statistics provider, the exit dialog
 * object, and setup callbacks that give the main, options and language screens their buttons and
 * toggles. It also adds area lines for the switches, the audio and any open dialog, and a "dialog"
 * command that answers that dialog. The dialog is rebuilt from the recorded Java calls in
 * AndroidJavaObject.s_Calls: OpenDialog finds the last shown AlertDialog and the builder calls
 * that set it up, and AnswerDialog invokes the chosen listener and records the dialog in
 * AnsweredDialogs. BuildOptions clears both the call record and AnsweredDialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        // Options, language, sound and music, UI sounds, analytics and the Android exit dialog.
        static partial void BuildOptions() {
            // One short blank clip for every sound effect the scene has no clip for yet.
            var sound = Resources.FindObjectsOfTypeAll<SoundManager>()[0];
            // Every SoundEffect value is visited; None is skipped and an effect that already has
            // an entry is kept, so only missing effects get a clip and Add never meets a duplicate
            // key.
            foreach (SoundEffect effect in Enum.GetValues(typeof(SoundEffect))) {
                if (effect == SoundEffect.None || sound.sounds.ContainsKey(effect)) continue;
                var data = new SoundManager.SoundData();
                // 11025 samples at 44100 Hz on one channel make a quarter-second clip, named after
                // its effect.
                data.sounds.Add(AudioClip.Create(effect.ToString(), 11025, 1, 44100, false));
                sound.sounds.Add(effect, data);
            }
            // A second normal track, and the pitch that follows the car's speed (km/h).
            var music = Resources.FindObjectsOfTypeAll<MusicManager>()[0];
            ((MusicManager.MusicData)Get(music, "normalMusic")).clips.Add(AudioClip.Create("normalMusic2", 44100 * 45, 1, 44100, false));
            // The curve runs through pitch 0.9 at 0 km/h, 1.0 at 210 and 1.1 at 400; the pursuit
            // curve below has the same keys lifted by 0.1.
            Set(music, "playerCarSpeedToPitch", new AnimationCurve(new Keyframe(0f, 0.9f), new Keyframe(210f, 1f), new Keyframe(400f, 1.1f)));
            Set(music, "playerCarSpeedToPitchPursuit", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(210f, 1.1f), new Keyframe(400f, 1.2f)));

            var stats = Resources.FindObjectsOfTypeAll<StatisticsManager>()[0];
            // The analytics object sits at the root and is marked as a prefab before the provider,
            // a child of the statistics manager, is given it.
            var analytics = Go("GAv4", null).AddComponent<GoogleAnalyticsV4>();
            Engine.MarkPrefab(analytics.gameObject);
            var provider = Go("GoogleAnalyticsStatisticsProvider", stats.transform).AddComponent<GoogleAnalyticsStatisticsProvider>();
            Set(provider, "googleAnalyticPrefab", analytics);
            // Replacing _providers with a new list makes this provider the manager's only one.
            Set(stats, "_providers", new List<StatisticsProvider> { provider });

            Go("AndroidExitApplicationDialog", null, typeof(AndroidExitApplicationDialog));
            // A new start of the device: no Java call made and no dialog open yet.
            AndroidJavaObject.s_Calls.Clear();
            AnsweredDialogs.Clear();
            // isVisible is a static property, hence the null target passed to SetValue.
            typeof(AndroidApplicationDialog).GetProperty("isVisible").SetValue(null, false);

            // ScreenSetup callbacks are keyed by screen type; each first adds the menu-transition
            // sound, then the objects that the screen's private fields expect.
            ScreenSetup[typeof(MainScreen)] = screen => {
                TransitionSound(screen.gameObject);
                var button = Go("OptionsButton", screen.transform, typeof(BoxCollider)).AddComponent<ScreenButton>();
                // Tapping this button leads to the Options screen, the ScreenType it is given.
                Set(button, "screen", ScreenType.Options);
            };
            ScreenSetup[typeof(OptionsScreen)] = screen => {
                TransitionSound(screen.gameObject);
                // soundBtn and musicBtn are private fields of the screen; each gets a UIButton on
                // an object that also carries a collider, an animator and a click animation.
                foreach (var name in new[] { "soundBtn", "musicBtn" }) {
                    Set(screen, name, Go(name, screen.transform, typeof(BoxCollider), typeof(Animator), typeof(AnimatorClick)).AddComponent<UIButton>());
                }
                // Pressing the invite button reports a user action of inviting a friend; the
                // screen's field gets the UIButton on the same object.
                var invite = Go("vkInviteFriendsButton", screen.transform, typeof(BoxCollider), typeof(UIButton)).AddComponent<ButtonStatisticsEvent>();
                Set(invite, "_eventCategory", StatisticsCategory.UserAction);
                Set(invite, "_eventAction", StatisticsAction.InviteFriend);
                Set(screen, "vkInviteFriendsButton", invite.GetComponent<UIButton>());
            };
            ScreenSetup[typeof(ChooseLanguageScreen)] = screen => {
                TransitionSound(screen.gameObject);
                var toggles = (IList)Get(screen, "languageToggles");
                // OptionalLanguage is a private nested type, so it is found with NonPublic binding
                // flags and built by Activator.CreateInstance(type, true), which allows a
                // non-public constructor; the list is reached through IList because its element
                // type can't be named here.
                var optionType = typeof(ChooseLanguageScreen).GetNestedType("OptionalLanguage", BindingFlags.NonPublic);
                foreach (var lang in new[] { LocaleContainer.Lang.EN, LocaleContainer.Lang.RU }) {
                    var toggle = Go("Language" + lang, screen.transform, typeof(BoxCollider), typeof(Animator), typeof(AnimatorClick)).AddComponent<UIToggle>();
                    // Each toggle gets a child label with the language's own name.
                    Go("name", toggle.transform).AddComponent<UILabel>().text = lang == LocaleContainer.Lang.EN ? "English" : "Русский";
                    var option = Activator.CreateInstance(optionType, true);
                    Set(option, "toggle", toggle);
                    Set(option, "language", lang);
                    toggles.Add(option);
                }
            };

            // Each area line returns null when it has nothing to report.
            View.AreaLines.Add(SwitchesLine);
            View.AreaLines.Add(AudioLine);
            // The dialog line quotes the message and then adds each button in brackets, e.g.
            // dialog: "Exit?" [Yes] [No].
            View.AreaLines.Add(() => {
                var dialog = OpenDialog();
                if (dialog == null) return null;
                var line = "dialog: \"" + dialog.message + "\"";
                foreach (var b in dialog.buttons) line += " [" + b.text + "]";
                return line;
            });
            GameHost.AreaCommands["dialog"] = AnswerDialog;
        }

        private static void TransitionSound(GameObject screen) {
            // The effect plays each time the screen object activates.
            screen.AddComponent<SoundByEvent>().sounds.Add(new SoundByEvent.Data { soundEvent = SoundByEvent.SoundEvent.OnActivate, soundEffect = SoundEffect.MenuTransition });
        }

        // The sound and music switches of the options screen, as the player sees them.
        private static string SwitchesLine() {
            var controller = ScreenController.instance;
            // currentScreen is read only while a prefab is current, and the as cast gives null for
            // any other screen, so the line appears only while the options screen is shown.
            var options = controller != null && controller.currentScreenPrefab != null ? controller.currentScreen as OptionsScreen : null;
            if (options == null) return null;
            var shown = new List<string>();
            foreach (var name in new[] { "soundOn", "soundOff", "musicOn", "musicOff" }) {
                // The four state objects are private GameObject fields, and only the active ones
                // are listed, e.g. "switches: soundOn, musicOff".
                if (((GameObject)Get(options, name)).activeSelf) shown.Add(name);
            }
            return "switches: " + string.Join(", ", shown);
        }

        // What the audio sources play: the sound effects, and the music with its pitch.
        private static string AudioLine() {
            var sound = SoundManager.instance;
            var music = MusicManager.instance;
            if (sound == null || music == null) return null;
            var playing = new List<string>();
            bool muted = false;
            // Passing true includes inactive children; any one muted source makes the sound
            // effects report as muted, and each playing source is listed by its object name.
            foreach (var source in sound.GetComponentsInChildren<AudioSource>(true)) {
                muted |= source.mute;
                if (source.isPlaying) playing.Add(source.name);
            }
            // bgmAudioSource is an array, and only its first source is reported.
            var bgm = ((AudioSource[])Get(music, "bgmAudioSource"))[0];
            // InvariantCulture keeps a point as the decimal mark, so a pitch of 0.95 prints as
            // 0.95; the music's clip name stays blank unless it plays a clip.
            return string.Format(CultureInfo.InvariantCulture, "audio: sfx {0} [{1}] | music {2} [{3}] pitch {4:0.00}",
                muted ? "muted" : "unmuted", string.Join(", ", playing), bgm.mute ? "muted" : "unmuted",
                bgm.isPlaying && bgm.clip != null ? bgm.clip.name : "", bgm.pitch);
        }

        /// <summary>
        /// One AlertDialog as rebuilt from the recorded calls: the shown dialog object, its
        /// message, its buttons and its cancel listener.
        /// </summary>
        private class Dialog
        {
            public AndroidJavaObject shown;
            public string message = "";
            public readonly List<DialogButton> buttons = new List<DialogButton>();
            public AndroidJavaProxy onCancel;
        }

        private class DialogButton
        {
            public string text;
            /// <summary>
            /// which holds the button constant, -1, -2 or -3, that is passed on to onClick.
            /// </summary>
            public int which;
            public AndroidJavaProxy listener;
        }

        /// <summary>
        /// Dialogs already answered through AnswerDialog, so that OpenDialog stops reporting them.
        /// </summary>
        private static readonly HashSet<AndroidJavaObject> AnsweredDialogs = new HashSet<AndroidJavaObject>();

        // The AlertDialog the game built and showed last, unless the player has answered it.
        private static Dialog OpenDialog() {
            var calls = AndroidJavaObject.s_Calls;
            // The recorded calls are walked from newest to oldest so the latest show wins; a show
            // whose target no AlertDialog$Builder create returned is passed over.
            for (int i = calls.Count - 1; i >= 0; i--) {
                if (calls[i].methodName != "show") continue;
                var shown = calls[i].target;
                // Find scans from the oldest call, so the first create that returned this object
                // is used.
                var create = calls.Find(c => c.methodName == "create" && c.result == shown);
                if (create == null || !create.className.EndsWith("AlertDialog$Builder")) continue;
                // If the newest shown dialog has been answered, no older dialog is reported.
                if (AnsweredDialogs.Contains(shown)) return null;
                var dialog = new Dialog { shown = shown };
                // Every call with arguments on the same builder is applied in recorded order, so a
                // later setter overwrites an earlier one; RemoveAll keeps one button per kind, so
                // setting the positive button twice keeps the second text.
                foreach (var c in calls) {
                    if (c.target != create.target || c.args.Length == 0) continue;
                    switch (c.methodName) {
                        case "setMessage": dialog.message = (string)c.args[0]; break;
                        case "setOnCancelListener": dialog.onCancel = c.args[0] as AndroidJavaProxy; break;
                        case "setPositiveButton": case "setNegativeButton": case "setNeutralButton":
                            // DialogInterface.BUTTON_POSITIVE, BUTTON_NEGATIVE, BUTTON_NEUTRAL
                            int which = c.methodName == "setPositiveButton" ? -1 : c.methodName == "setNegativeButton" ? -2 : -3;
                            dialog.buttons.RemoveAll(b => b.which == which);
                            dialog.buttons.Add(new DialogButton { text = (string)c.args[0], which = which, listener = c.args[1] as AndroidJavaProxy });
                            break;
                    }
                }
                return dialog;
            }
            return null;
        }

        // dialog yes|no|cancel|TEXT: taps the positive or negative button, or the one with that
        // text, or cancels with the back key; the device closes the dialog and calls its listener.
        private static string AnswerDialog(string arg) {
            var dialog = OpenDialog();
            if (dialog == null) return "no dialog is open";
            AndroidJavaProxy listener = null;
            object[] args = { dialog.shown };
            // Cancel passes only the dialog to onCancel; a button passes the dialog and its which
            // value to onClick, and the argument count picks the method name.
            if (arg == "cancel") {
                listener = dialog.onCancel;
            } else {
                // "yes" matches the positive button and "no" the negative one; any argument also
                // matches a button whose text equals it ignoring case, so "ok" finds a button
                // labelled "OK".
                var button = dialog.buttons.Find(b => arg == "yes" && b.which == -1 || arg == "no" && b.which == -2
                    || string.Equals(b.text, arg, StringComparison.CurrentCultureIgnoreCase));
                if (button == null) return "dialog yes|no|cancel or a button's text";
                listener = button.listener;
                args = new object[] { dialog.shown, button.which };
            }
            // The dialog counts as answered even when it has no listener, so it stops showing as
            // open.
            AnsweredDialogs.Add(dialog.shown);
            if (listener != null) listener.Invoke(args.Length == 1 ? "onCancel" : "onClick", args);
            return null;
        }
    }
}
