/*
 * Sets up the social part of a scene: VK components, the friend data loader and screenshot
 * controller, a share-picture prefab, and the orthographic UI camera. Most of the work is
 * deferred. ScreenSetup hooks are stored for the main, leaderboard, options, friend-request,
 * result and slot-machine screens, and BuildScreens calls each one while building that screen, so
 * they take effect only if stored before it runs. The share hooks capture the one picture prefab
 * built here. SharedLine reconstructs the last Android share from the recorded calls and is added
 * to View.AreaLines.
 */
using System.Collections.Generic;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        // Sign-in, friends leaderboard, friend data, the VK screens and plug-in, the crash shot and
        // sharing.
        static partial void BuildSocial() {
            Go("VkApi", null, typeof(VkApi));
            Go("VkManagerComponent", null, typeof(VkManagerComponent));
            Go("VkPluginJava", null, typeof(VkPluginJava));
            Go("FriendDataLoader", null, typeof(FriendDataLoader));
            Go("ScreenshotController", null, typeof(ScreenshotController));
            // Built once and captured by both share hooks below, so the result and slot-machine
            // screens share this one picture prefab.
            var picture = BuildSharePicture();

            // NGUI's camera looks at the UI, one unit a pixel.
            uiCamera.orthographic = true;
            // Orthographic size is half the visible height, so half the screen height maps one
            // world unit to one pixel; for example, a 1080-pixel-high screen gives 540.
            uiCamera.orthographicSize = UnityEngine.Screen.height / 2f;
            // The camera sits 100 units back from UiPlace on z, in front of the UI placed there.
            uiCamera.transform.position = UiPlace + new Vector3(0f, 0f, -100f);

            ScreenSetup[typeof(MainScreen)] = screen => Go("LeaderBoardButton", screen.transform, typeof(BoxCollider), typeof(LeaderBoardButton));
            ScreenSetup[typeof(LeaderBoardScreen)] = screen => {
                var t = screen.transform;
                Set(screen, "loadingPopup", LoadingPopup(t));
                var board = Go("vkLeaderBoard", t).AddComponent<LeaderBoardVkBoard>();
                // The board's user list and its own stats row both come from the helpers further
                // down.
                Set(board, "usersList", UsersList(board.transform));
                Set(board, "userStats", UserStats("userStats", board.transform));
                // Shown once a load has finished; its list needs users before it is enabled.
                board.gameObject.SetActive(false);
                Set(screen, "vkLeaderBoard", board);
                // The join-group confirmations are never opened by the code.
                foreach (var name in new[] { "vkJoinOurConfirmButton", "vkJoinOurUnConfirmButton", "vkJoinVkGamesConfirmButton", "vkJoinVkGamesUnConfirmButton" }) {
                    var button = Go(name, t, typeof(BoxCollider), typeof(UIButton));
                    button.SetActive(false);
                    Set(screen, name, button.GetComponent<UIButton>());
                }
                var social = Go("LeaderBoardSocialButton", t, typeof(BoxCollider)).AddComponent<LeaderBoardSocialButton>();
                // Each platform list has one icon: Google Play for Android and Game Center for
                // iOS.
                Set(social, "iconsAndroid", new List<GameObject> { Go("iconGooglePlay", social.transform) });
                Set(social, "iconsIOS", new List<GameObject> { Go("iconGameCenter", social.transform) });
                Set(Go("VkFriendsButton", t, typeof(BoxCollider)).AddComponent<ScreenButton>(), "screen", ScreenType.VkFriendsRequest);
            };
            // The Facebook block of the options: log-in, or the profile with the log-out button.
            ScreenSetup[typeof(OptionsScreen)] = screen => {
                var block = Go("vkContainer", screen.transform);
                Set(screen, "vkContainer", block);
                Set(screen, "vkLoginButton", Go("vkLoginButton", block.transform, typeof(BoxCollider)).AddComponent<UIButton>());
                var profile = Go("vkProfileContainer", block.transform);
                Set(screen, "vkProfileContainer", profile);
                Set(screen, "vkLogoutButton", Go("vkLogoutButton", profile.transform, typeof(BoxCollider)).AddComponent<UIButton>());
                Set(screen, "vkAvatarTexture", Go("vkAvatarTexture", profile.transform).AddComponent<UITexture>());
                Set(screen, "vkProfileLabel", Go("vkProfileLabel", profile.transform).AddComponent<UILabel>());
            };
            ScreenSetup[typeof(VkFriendsRequestScreen)] = screen => {
                Set(screen, "_loadingPopup", LoadingPopup(screen.transform));
                // The nesting is list, then scrollView (panel and scroll view), then usersListGrid
                // (wrap content), then 12 rows; the screen gets both the list and that same panel.
                var list = Go("friendsList", screen.transform).AddComponent<VkFriendsListComponent>();
                var scroll = Go("scrollView", list.transform, typeof(UIPanel), typeof(UIScrollView));
                var grid = Go("usersListGrid", scroll.transform).AddComponent<UIWrapContent>();
                for (int i = 0; i < 12; i++) {
                    // Each row carries a UIWidget and an opacity component besides the request
                    // item, and FillUi runs per row after its add button is assigned.
                    var row = Go("friend" + i, grid.transform, typeof(UIWidget), typeof(VkFriendsOpacityComponent)).AddComponent<VkFriendRequestItem>();
                    var add = Go("addButton", row.transform, typeof(BoxCollider), typeof(UIButton));
                    // Shown by SetUser only.
                    add.SetActive(false);
                    Set(row, "_addButton", add.GetComponent<UIButton>());
                    FillUi(row);
                }
                Set(list, "usersListGrid", grid);
                Set(list, "scrollView", scroll.GetComponent<UIScrollView>());
                Set(list, "scrollPanel", scroll.GetComponent<UIPanel>());
                Set(screen, "_friendsListComponent", list);
                Set(screen, "_friendsListPanel", scroll.GetComponent<UIPanel>());
            };
            ScreenSetup[typeof(ResultScreen)] = screen => {
                var frame = Go("PolaroidFrame", screen.transform, typeof(BoxCollider)).AddComponent<PolaroidFrame>();
                // FillUi runs while the frame is still active; showOnEnable is then set and the
                // frame deactivated, so it starts hidden.
                FillUi(frame);
                Set(frame, "showOnEnable", true);
                frame.gameObject.SetActive(false);
                var share = Go("ShareButton", screen.transform, typeof(BoxCollider)).AddComponent<ShareButton>();
                Set(share, "picturePrefab", picture);
                Set(share, "frame", frame);
            };
            ScreenSetup[typeof(SlotMachineScreen)] = screen => {
                // The as cast gives null when the field holds no UITexture, and only then is a new
                // carTexture made; the 400 by 300 size is applied either way.
                var car = Get(screen, "carTexture") as UITexture;
                if (car == null) {
                    car = Go("carTexture", screen.transform).AddComponent<UITexture>();
                    Set(screen, "carTexture", car);
                }
                car.width = 400;
                car.height = 300;
                var share = Go("ShareNewCarButton", screen.transform, typeof(BoxCollider)).AddComponent<ShareNewCarButton>();
                // The share button uses this car texture as the widget for its screenshot.
                Set(share, "widgetForScreenshot", car.transform);
                Set(share, "picturePrefab", picture);
            };
            // The method itself is added, to be called later, not its current result.
            View.AreaLines.Add(SharedLine);
        }

        // The framed picture that sharing renders off-screen: the shot in a square frame.
        private static GameObject BuildSharePicture() {
            var root = Go("SharePicture", null, typeof(UIPanel));
            var picture = root.AddComponent<ScreenshotPicture>();
            // The root's own UIPanel becomes _uiPanel; the shot texture, camera and frame are its
            // children.
            Set(picture, "_uiPanel", root.GetComponent<UIPanel>());
            Set(picture, "_uiTexture", Go("shot", root.transform).AddComponent<UITexture>());
            Set(picture, "_camera", Go("camera", root.transform).AddComponent<Camera>());
            var frame = Go("frame", root.transform).AddComponent<UIWidget>();
            // This 600 by 700 widget is what the picture uses as its capture rectangle.
            frame.width = 600;
            frame.height = 700;
            Set(picture, "_captureRect", frame);
            Engine.MarkPrefab(root);
            return root;
        }

        // The loading popup: "loading" while its animator is on, the retry button once retry is on.
        private static LeaderBoardLoadingPopup LoadingPopup(Transform parent) {
            var popup = Go("loadingPopup", parent).AddComponent<LeaderBoardLoadingPopup>();
            // PopupParts is a second component on the popup that holds the same animators and
            // objects and toggles them.
            var parts = popup.gameObject.AddComponent<PopupParts>();
            parts.popup = Go("popupAnimator", popup.transform).AddComponent<Animator>();
            parts.retry = Go("retryButtonAnimator", popup.transform).AddComponent<Animator>();
            parts.loading = Go("loading", popup.transform);
            // The label sits under "loading", so deactivating that object hides the text as well.
            Go("loadingLabel", parts.loading.transform).AddComponent<UILabel>().text = "Loading...";
            parts.retryButton = Go("retryButton", popup.transform, typeof(BoxCollider), typeof(UIButton));
            Set(popup, "popupAnimator", parts.popup);
            Set(popup, "retryButtonAnimator", parts.retry);
            Set(popup, "retryButton", parts.retryButton.GetComponent<UIButton>());
            return popup;
        }

        /// <summary>
        /// Derives visibility from the two animators' "on" flags every frame. All four fields must
        /// be set, which LoadingPopup does right after adding it.
        /// </summary>
        private class PopupParts : MonoBehaviour
        {
            public Animator popup, retry;
            public GameObject loading, retryButton;

            void LateUpdate() {
                // Popup off hides both objects; popup on with retry off shows loading; both on
                // show only the retry button.
                bool on = popup.GetBool("on"), retrying = retry.GetBool("on");
                loading.SetActive(on && !retrying);
                retryButton.SetActive(on && retrying);
            }
        }

        // The friends list: a scroll view over a wrap list of rows, a blank one first.
        private static LeaderBoardListNames UsersList(Transform parent) {
            var list = Go("usersList", parent).AddComponent<LeaderBoardListNames>();
            var scroll = Go("scrollView", list.transform, typeof(UIPanel), typeof(UIScrollView));
            var grid = Go("usersListGrid", scroll.transform).AddComponent<UIWrapContent>();
            // Makes 13 rows, each a user-stats widget with an opacity component, with row0 as the
            // blank first one.
            for (int i = 0; i < 13; i++) {
                UserStats("row" + i, grid.transform).gameObject.AddComponent<LeaderBoardOpacitedElement>();
            }
            Set(list, "usersListGrid", grid);
            Set(list, "scrollView", scroll.GetComponent<UIScrollView>());
            // GetChild(1) is row1, the first non-blank row, used as the panel prefab; this needs
            // at least two rows.
            Set(list, "userPanelPrefab", grid.transform.GetChild(1).gameObject);
            return list;
        }

        private static LeaderBoardUserStats UserStats(string name, Transform parent) {
            // Each stats object starts with a UIWidget and is filled by FillUi before return, so
            // it serves both as a list row and as the board's own stats.
            var stats = Go(name, parent, typeof(UIWidget)).AddComponent<LeaderBoardUserStats>();
            FillUi(stats);
            return stats;
        }

        // The share intent the game handed to Android last: its subject, the picture's file and
        // the intent's type.
        private static string SharedLine() {
            // Works only from the call log: the last startActivity call holds the intent as its
            // first argument.
            var calls = AndroidJavaObject.s_Calls;
            var start = calls.FindLast(c => c.methodName == "startActivity");
            if (start == null) return null;
            var intent = start.args[0];
            string subject = null, file = null;
            foreach (var c in calls) {
                // Only putExtra calls on that same intent object, with at least two arguments,
                // count, and a later extra overwrites an earlier one.
                if (c.target != intent || c.methodName != "putExtra" || c.args.Length < 2) continue;
                var uri = c.args[1] as AndroidJavaObject;
                // A value is the file when some parse call returned it, and the string passed to
                // that parse is kept; any other string value becomes the subject.
                var parse = uri == null ? null : calls.Find(p => p.methodName == "parse" && p.result == uri);
                if (parse != null) file = (string)parse.args[0];
                else if (c.args[1] is string) subject = (string)c.args[1];
            }
            // The last setType on the intent wins; with none, the " as ..." part is left off.
            var type = calls.FindLast(c => c.target == intent && c.methodName == "setType");
            // For example, subject Hi, file pic.png and type image/png give shared: "Hi" pic.png
            // as image/png; a missing subject or file becomes empty text, as in shared: ""
            // pic.png.
            return "shared: \"" + subject + "\" " + file + (type == null ? "" : " as " + type.args[0]);
        }
    }
}
