using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds in code what the game's scene would hold: the singleton managers, the screen prefabs
    /// named as ScreenTypeConverter names them, the widgets prefab and the car prefabs, with blank
    /// placeholders for art. A UI field that the scene would fill and that is left empty here gets
    /// a new child of its type named after the field.
    /// </summary>
    public static partial class SceneBuilder
    {
        public const string WidgetsName = "Widgets";

        public static Camera uiCamera { get; private set; }

        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Build() {
            ScreenSetup.Clear();
            WidgetSetup.Clear();
            var main = Go("Main Camera", null, typeof(Camera), typeof(PlayerCamera));
            main.tag = "MainCamera";
            uiCamera = Go("UI Camera", null, typeof(Camera)).GetComponent<Camera>();

            // Storage first: other objects read saved values while they wake.
            Go("CachedKeyValueStorage", null, typeof(CachedKeyValueStorage));
            Go("LocaleContainer", null, typeof(LocaleContainer));
            Go("PlayerProfile", null, typeof(PlayerProfile));
            Go("StatisticsManager", null, typeof(StatisticsManager));
            BuildShaderLibrary();
            Go("SocialHelper", null, typeof(SocialHelper));
            BuildSound();
            BuildRoad();
            BuildCars();
            Go("GamePlay", null, typeof(GamePlay), typeof(PlayerInput));
            Go("Rewards", null, typeof(PlayerFreeGift), typeof(PlayerRewardVideo), typeof(PlayerRateUs), typeof(OfferDonuts));
            BuildQuests();
            BuildCarCameras();
            BuildRun();
            BuildRoadEvents();
            BuildWorld();
            BuildGarage();
            BuildStore();
            BuildAfterRun();
            BuildAchievementsAndFests();
            BuildSocial();
            BuildOptions();
            BuildScreens();
            Go("InitializationGame", null, typeof(InitializationGame));
        }

        // Each area of the game adds its objects in a file of its own, and may register how its
        // screens and widgets are set up before their empty UI fields are filled.
        static partial void BuildRun();
        static partial void BuildRoadEvents();
        static partial void BuildWorld();
        static partial void BuildGarage();
        static partial void BuildStore();
        static partial void BuildAfterRun();
        static partial void BuildAchievementsAndFests();
        static partial void BuildSocial();
        static partial void BuildOptions();

        private static readonly SetupTable ScreenSetup = new SetupTable();

        // Setting a screen's setup adds to what other areas set for the same screen.
        private class SetupTable : Dictionary<Type, Action<IScreen>>
        {
            public new Action<IScreen> this[Type screen] {
                get { return base[screen]; }
                set {
                    Action<IScreen> before;
                    base[screen] = TryGetValue(screen, out before) ? before + value : value;
                }
            }
        }
        private static readonly List<Action<GameObject>> WidgetSetup = new List<Action<GameObject>>();

        private static void BuildShaderLibrary() {
            var library = Go("ShaderLibrary", null, typeof(ShaderLibrary)).GetComponent<ShaderLibrary>();
            Set(library, "_shaders", new[] { Shader.Find("Selsario/Flare"), Shader.Find("Selsario/Road") });
        }

        private static void BuildSound() {
            var sound = Go("SoundManager", null).AddComponent<SoundManager>();
            Set(sound, "audioSourcesPoolSize", 8);
            var music = Go("MusicManager", null).AddComponent<MusicManager>();
            foreach (var set in new[] { "normalMusic", "pursuitMusic", "broccoliMusic", "ufoMusic" }) {
                var data = (MusicManager.MusicData)Get(music, set);
                data.clips.Add(AudioClip.Create(set, 44100 * 60, 1, 44100, false));
            }
        }

        // The ground under the road: its collider object is named "bottom", as the player car
        // looks for it.
        private static void BuildRoad() {
            var ground = Go("Ground", null);
            var box = Go("bottom", ground.transform, typeof(BoxCollider)).GetComponent<BoxCollider>();
            box.center = new Vector3(0f, -0.5f, 100f);
            box.size = new Vector3(20f, 1f, 200f);
            Engine.MarkPrefab(ground);
            var road = Go("Road", null, typeof(Road)).GetComponent<Road>();
            Set(road, "laneWidth", 3f);
            Set(road, "_colliderPrefab", ground);
        }

        private static readonly string[] CarNames = { "carabineri", "london", "tokyo" };

        private static void BuildCars() {
            var settings = ScriptableObject.CreateInstance<CarControllerSettings>();
            var flare = Go("Flare", null, typeof(SelsarioFlare));
            Engine.MarkPrefab(flare);
            Set(settings, "flarePrefab", flare.GetComponent<SelsarioFlare>());
            var cars = new List<PlayerCar>();
            foreach (var carName in CarNames) {
                var car = Go(carName, null, typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(CarController), typeof(PlayerCar));
                var box = car.GetComponent<BoxCollider>();
                box.center = new Vector3(0f, 0.6f, 0f);
                box.size = new Vector3(1.8f, 1.2f, 4f);
                Set(car.GetComponent<CarController>(), "_settings", settings);
                var playerCar = car.GetComponent<PlayerCar>();
                Set(playerCar, "title", char.ToUpperInvariant(carName[0]) + carName.Substring(1));
                Go("CarRenderer", car.transform, typeof(CarRenderer));
                Go("CarSmoke", car.transform, typeof(CarSmokeVfx), typeof(ParticleSystem));
                Go("CarHits", car.transform, typeof(CarHitsVfx), typeof(ParticleSystem));
                Go("CarDonut", car.transform, typeof(CarDonutVfx), typeof(ParticleSystem));
                Engine.MarkPrefab(car);
                cars.Add(playerCar);
            }
            Set(Go("PlayerCarLibrary", null).AddComponent<PlayerCarLibrary>(), "_playerCarsPrefabsList", cars);
        }

        // One simple quest of each kind, with limits a few minutes of play reach.
        private static void BuildQuests() {
            var gift = Go("PlayerQuestGift", null).AddComponent<PlayerQuestGift>();
            var distance = Go("QuestDistance", gift.transform).AddComponent<PlayerQuestDistance>();
            Set(distance, "_limit", 500);
            var moves = Go("QuestMoveBySide", gift.transform).AddComponent<PlayerQuestMoveBySide>();
            Set(moves, "_limit", 10);
            var time = Go("QuestPlayTime", gift.transform).AddComponent<PlayerQuestPlayTime>();
            Set(time, "_limit", 60);
            Set(gift, "_quests", new List<PlayerQuest> { distance, moves, time });
        }

        private static void BuildCarCameras() {
            foreach (CarCameraUI.ScreenType type in Enum.GetValues(typeof(CarCameraUI.ScreenType))) {
                var go = Go("CarCameraUI " + type, null);
                var cam = Go("Camera", go.transform, typeof(Camera)).GetComponent<Camera>();
                var pivot = Go("Pivot", go.transform);
                var ui = go.AddComponent<CarCameraUI>();
                Set(ui, "_screenType", type);
                Set(ui, "_camera", cam);
                Set(ui, "_pivot", pivot.transform);
            }
        }

        // GameObject with the given components, under a parent or at the root.
        public static GameObject Go(string name, Transform parent, params Type[] components) {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        public static void Set(object target, string field, object value) { FindField(target.GetType(), field).SetValue(target, value); }

        public static object Get(object target, string field) { return FindField(target.GetType(), field).GetValue(target); }

        private static FieldInfo FindField(Type type, string field) {
            for (var t = type; t != null; t = t.BaseType) {
                var f = t.GetField(field, AnyInstance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, field);
        }

        private static bool IsSerialized(FieldInfo f) {
            return !f.IsStatic && !f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
        }

        /// <summary>
        /// Gives every empty serialized field of a UI type (a component or a GameObject) a new child
        /// named after the field, as the scene would; the child's own fields are filled the same way.
        /// </summary>
        public static void FillUi(Component component, int depth = 0) {
            if (depth > 4) return;
            for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly)) {
                    if (!IsSerialized(f) || f.GetValue(component) as UnityEngine.Object) continue;
                    var type = f.FieldType;
                    if (type == typeof(GameObject)) {
                        f.SetValue(component, Go(f.Name, component.transform));
                    } else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Camera)) {
                        var child = type == typeof(Transform) ? Go(f.Name, component.transform) : Go(f.Name, component.transform, type);
                        var added = child.GetComponent(type);
                        if (added is UIButton || added is UIToggle) child.AddComponent<BoxCollider>();
                        if (added is FormatLabel) Set(added, "format", "{0}");
                        f.SetValue(component, added);
                        if (added is MonoBehaviour) FillUi(added, depth + 1);
                    }
                }
            }
        }
    }
}
