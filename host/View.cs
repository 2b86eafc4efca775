/*
 * Renders what the player sees as plain text: the screen line, the active labels, the tappable
 * objects, the shown widgets, the extra area lines and a status line. The widgets are the active
 * children of the "Widgets(Clone)" object under ScreenController. IsTappable is the rule shared by
 * Render and FindTappable. FindTappable searches the current screen and widgets before any other
 * live object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What the player sees: the current screen, the texts of its active labels and the names of
    /// its active buttons, the same for the shown widgets, and a status line.
    /// </summary>
    public static class View
    {
        /// <summary>More lines an area of the scene shows, such as an open device dialog; null shows nothing.</summary>
        public static readonly List<Func<string>> AreaLines = new List<Func<string>>();

        public static string Render() {
            var sb = new StringBuilder();
            var controller = ScreenController.instance;
            // With no current screen prefab, the screen prints as "none" and only the widgets are
            // scanned.
            var screen = controller != null && controller.currentScreenPrefab != null ? controller.currentScreen : null;
            sb.Append("screen: ").Append(screen != null ? screen.name : "none").Append('\n');
            var parts = new List<GameObject>();
            if (screen != null) parts.Add(screen.gameObject);
            var widgets = ShownWidgets();
            parts.AddRange(widgets);
            var labels = new List<string>();
            var buttons = new List<string>();
            foreach (var part in parts) {
                foreach (var label in part.GetComponentsInChildren<UILabel>()) {
                    // Disabled or empty labels are skipped, and newlines become spaces so the list
                    // stays on one line.
                    if (label.enabled && !string.IsNullOrEmpty(label.text)) labels.Add(label.name + " \"" + label.text.Replace("\n", " ") + "\"");
                }
                // Every transform is tested, including each part's root object.
                foreach (var t in part.GetComponentsInChildren<Transform>()) {
                    if (IsTappable(t.gameObject)) buttons.Add(t.name);
                }
            }
            sb.Append("labels: ").Append(string.Join(", ", labels)).Append('\n');
            sb.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
            var names = new List<string>();
            foreach (var w in widgets) names.Add(w.name);
            sb.Append("widgets: ").Append(string.Join(", ", names)).Append('\n');
            // Area lines come in the order they were added; a null result adds no line.
            foreach (var line in AreaLines) {
                var text = line();
                if (text != null) sb.Append(text).Append('\n');
            }
            var profile = PlayerProfile.instance;
            // Without a profile, donuts show as 0 and the car as "none".
            sb.Append("status: ").Append(GamePlay.state).Append(GamePlay.isPaused ? " (paused)" : "")
                .Append(" | score ").Append(GamePlay.score)
                .Append(" | donuts ").Append(profile != null ? profile.Donuts : 0)
                .Append(" | car ").Append(profile != null && profile.SelectedCar != null ? profile.SelectedCar : "none");
            return sb.ToString();
        }

        private static List<GameObject> ShownWidgets() {
            var list = new List<GameObject>();
            var controller = ScreenController.instance;
            if (controller == null) return list;
            // Only a direct child of the controller named WidgetsName plus "(Clone)" is found,
            // which is the name Instantiate gives a copy.
            var root = controller.transform.Find(SceneBuilder.WidgetsName + "(Clone)");
            if (root == null) return list;
            foreach (Transform child in root) {
                if (child.gameObject.activeInHierarchy) list.Add(child.gameObject);
            }
            return list;
        }

        // An object takes a tap when it is active, its collider takes input, and a script on it
        // answers OnClick.
        private static bool IsTappable(GameObject go) {
            var collider = go.GetComponent<Collider>();
            // The object must have an enabled collider, and ScreenInput must allow input for it.
            if (collider == null || !collider.enabled || !ScreenInput.GetInput(go)) return false;
            foreach (var c in go.GetComponents<MonoBehaviour>()) {
                // This looks for a parameterless OnClick of any access level, declared on the
                // script's type or on any base class below MonoBehaviour.
                for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    if (t.GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null) != null) return true;
                }
            }
            return false;
        }

        /// <summary>The tappable object of that name, on the current screen and widgets first.</summary>
        public static GameObject FindTappable(string name) {
            var controller = ScreenController.instance;
            if (controller != null && controller.currentScreenPrefab != null) {
                var parts = new List<GameObject> { controller.currentScreen.gameObject };
                parts.AddRange(ShownWidgets());
                foreach (var part in parts) {
                    foreach (var t in part.GetComponentsInChildren<Transform>()) {
                        if (t.name == name && IsTappable(t.gameObject)) return t.gameObject;
                    }
                }
            }
            // The fallback over all live objects returns the first active, tappable object with
            // that name, or null if none matches.
            foreach (var go in Engine.LiveObjects()) {
                if (go.name == name && go.activeInHierarchy && IsTappable(go)) return go;
            }
            return null;
        }
    }
}
