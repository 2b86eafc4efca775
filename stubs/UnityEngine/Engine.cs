// The engine stand-in's core, and its host-facing calls: it keeps the scene's objects, sends the
// lifecycle messages (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable,
// OnDestroy), destroys at the end of the frame, and runs frames of a fixed length.
// The host builds the scene between Reset() and Load(); objects marked with MarkPrefab stay
// prefabs: they get no messages, and their clones are live.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        private static List<GameObject> s_Objects = new List<GameObject>();
        private static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static List<ScriptableObject> s_Assets = new List<ScriptableObject>();
        private static List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        private static List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        private static bool s_Building = true;
        private static float s_FixedAccumulator;

        /// <summary>Length of one frame in seconds of unscaled time.</summary>
        public static float frameTime = 0.02f;

        /// <summary>Every exception a script threw inside a message or coroutine, in order.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>Prints each script exception to standard error as it happens.</summary>
        public static bool printExceptions;

        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Drops every object and starts a new scene in building mode.</summary>
        public static void Reset() {
            // The old scene unloads: its live objects are disabled and destroyed as by the engine.
            foreach (var go in s_Objects.ToArray()) {
                if (!go.m_Destroyed && go.m_Live && go.transform.parent == null) DestroyNow(go);
            }
            foreach (var go in s_Objects) {
                foreach (var c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            foreach (var so in s_Assets) so.m_Destroyed = true;
            s_Objects = new List<GameObject>();
            s_Behaviours = new List<MonoBehaviour>();
            s_Assets = new List<ScriptableObject>();
            s_StartQueue = new List<MonoBehaviour>();
            s_DestroyQueue = new List<KeyValuePair<Object, float>>();
            s_Building = true;
            s_FixedAccumulator = 0f;
            quitRequested = false;
            exceptions.Clear();
            Coroutines.Reset();
            Time.Reset();
            Physics.ResetState();
            Input.ResetState();
        }

        /// <summary>Keeps the object and its children as a prefab: never live, cloned by Instantiate.</summary>
        public static void MarkPrefab(GameObject prefab) {
            var all = new List<GameObject>();
            GameObject.CollectTree(prefab, all);
            foreach (var go in all) {
                go.m_IsPrefab = true;
                go.m_Live = false;
            }
        }

        /// <summary>Ends building: every object built so far that is not a prefab becomes live and
        /// is awakened, as at scene load.</summary>
        public static void Load() {
            s_Building = false;
            var roots = new List<GameObject>();
            foreach (var go in s_Objects.ToArray()) {
                if (go.m_Live || go.m_IsPrefab || go.m_Destroyed) continue;
                if (go.transform.root.gameObject.m_IsPrefab) {
                    MarkPrefab(go);
                    continue;
                }
                go.m_Live = true;
                RegisterBehaviours(go);
                if (go.transform.parent == null) roots.Add(go);
            }
            foreach (var root in roots) {
                if (root.activeInHierarchy) ActivateTree(root);
            }
        }

        /// <summary>Every live object that is not destroyed, in creation order.</summary>
        public static IEnumerable<GameObject> LiveObjects() {
            var objects = s_Objects;
            for (int i = 0; i < objects.Count; i++) {
                var go = objects[i];
                if (go.m_Live && !go.m_Destroyed) yield return go;
            }
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds) {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / frameTime));
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        /// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines, LateUpdate, end
        /// of frame, destroys.</summary>
        public static void Step() {
            if (s_Building) Load();
            float dt = frameTime;
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = dt;
            Time.s_UnscaledTime += dt;
            Time.s_DeltaTime = Mathf.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            RunStarts();
            s_FixedAccumulator += Time.s_DeltaTime;
            float fixedDt = Time.fixedDeltaTime;
            while (s_FixedAccumulator >= fixedDt - 1e-6f && fixedDt > 0f) {
                s_FixedAccumulator -= fixedDt;
                Time.s_FixedTime += fixedDt;
                Time.s_InFixedUpdate = true;
                try {
                    CallAll("FixedUpdate");
                    Physics.Step(fixedDt);
                    Coroutines.Resume(WaitKind.FixedUpdate);
                } finally {
                    Time.s_InFixedUpdate = false;
                }
            }
            RunStarts();
            CallAll("Update");
            Coroutines.Resume(WaitKind.NextFrame);
            Animator.UpdateAll(Time.s_DeltaTime);
            AudioSource.UpdateAll(Time.s_DeltaTime);
            CallAll("LateUpdate");
            try {
                Camera.PreCullAll();
            } catch (Exception e) {
                ReportException(e);
            }
            Coroutines.Resume(WaitKind.EndOfFrame);
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Sends an application message (OnApplicationFocus, OnApplicationPause,
        /// OnApplicationQuit) to every active script.</summary>
        public static void SendApplicationMessage(string message, object arg) {
            foreach (var mb in s_Behaviours.ToArray()) {
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Messages.Call(mb, message, arg);
            }
        }

        internal static void ReportException(Exception e) {
            exceptions.Add(e);
            if (printExceptions) Console.Error.WriteLine("[exception] " + e);
            Debug.LogException(e);
        }

        internal static void OnCreate(GameObject go) { OnCreate(go, !s_Building); }

        internal static void OnCreate(GameObject go, bool live) {
            s_Objects.Add(go);
            go.m_Live = live;
        }

        internal static void OnAssetCreated(ScriptableObject so) {
            s_Assets.Add(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
        }

        internal static void OnComponentAdded(Component c) {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            s_Behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            mb.m_Awoken = true;
            Messages.Call(mb, "Awake");
            if (mb.m_Enabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) CallOnEnable(mb);
        }

        private static void RegisterBehaviours(GameObject go) {
            foreach (var c in go.m_Components) {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed) s_Behaviours.Add(mb);
            }
        }

        // Makes a cloned tree live and awakens its active objects.
        internal static void MakeLive(GameObject root) {
            if (s_Building) return;
            var all = new List<GameObject>();
            GameObject.CollectTree(root, all);
            foreach (var go in all) {
                go.m_Live = true;
                RegisterBehaviours(go);
            }
            if (root.activeInHierarchy) ActivateTree(root);
        }

        private static void CallOnEnable(MonoBehaviour mb) {
            mb.m_OnEnableCalled = true;
            Messages.Call(mb, "OnEnable");
            if (!mb.m_Started && !mb.m_StartQueued) {
                mb.m_StartQueued = true;
                s_StartQueue.Add(mb);
            }
        }

        internal static void ActivateTree(GameObject go) {
            foreach (var c in go.m_Components.ToArray()) {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || !go.activeInHierarchy) continue;
                if (!mb.m_Awoken) {
                    mb.m_Awoken = true;
                    Messages.Call(mb, "Awake");
                }
                if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && go.activeInHierarchy) CallOnEnable(mb);
            }
            foreach (var child in go.transform.m_Children.ToArray()) {
                if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
            }
        }

        internal static void DeactivateTree(GameObject go) {
            foreach (var c in go.m_Components.ToArray()) {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                if (mb.m_OnEnableCalled) {
                    mb.m_OnEnableCalled = false;
                    Messages.Call(mb, "OnDisable");
                }
                Coroutines.StopAll(mb);
            }
            foreach (var child in go.transform.m_Children.ToArray()) {
                if (child.gameObject.m_ActiveSelf) DeactivateTree(child.gameObject);
            }
        }

        internal static void OnEnabledChanged(Behaviour b) {
            var mb = b as MonoBehaviour;
            if (mb == null || !mb.gameObject.m_Live || !mb.gameObject.activeInHierarchy || !mb.m_Awoken) return;
            if (mb.m_Enabled && !mb.m_OnEnableCalled) CallOnEnable(mb);
            else if (!mb.m_Enabled && mb.m_OnEnableCalled) {
                mb.m_OnEnableCalled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        internal static void OnParentChanged(GameObject go, bool wasActive) {
            if (!go.m_Live) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) ActivateTree(go);
            else if (!now && wasActive) DeactivateTree(go);
        }

        private static void RunStarts() {
            while (s_StartQueue.Count > 0) {
                var queue = s_StartQueue;
                s_StartQueue = new List<MonoBehaviour>();
                foreach (var mb in queue) {
                    mb.m_StartQueued = false;
                    if (mb.m_Destroyed || mb.m_Started || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    Messages.Call(mb, "Start");
                }
            }
        }

        private static void CallAll(string message) {
            foreach (var mb in s_Behaviours.ToArray()) {
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_Enabled || !mb.gameObject.activeInHierarchy) continue;
                var m = Messages.Find(mb.GetType(), message);
                if (m != null) Messages.Invoke(mb, m, null);
            }
        }

        internal static void QueueDestroy(Object obj, float delay) {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys() {
            var due = new List<Object>();
            foreach (var e in s_DestroyQueue.ToArray()) {
                if (Time.time >= e.Value - 1e-5f) {
                    due.Add(e.Key);
                    s_DestroyQueue.Remove(e);
                }
            }
            foreach (var o in due) DestroyNow(o);
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
            s_Objects.RemoveAll(go => go.m_Destroyed);
        }

        internal static void DestroyNow(Object obj) {
            if (Object.IsNull(obj)) return;
            var go = obj as GameObject;
            if (go != null) {
                if (go.m_Live && go.activeInHierarchy) DeactivateTree(go);
                var all = new List<GameObject>();
                GameObject.CollectTree(go, all);
                foreach (var g in all) {
                    foreach (var c in g.m_Components.ToArray()) {
                        var mb = c as MonoBehaviour;
                        if (mb != null && mb.m_Awoken && g.m_Live && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
                    }
                }
                go.transform.RemoveFromParentForDestroy();
                // OnDestroy may have moved children out of the tree; those live on.
                var moved = all;
                all = new List<GameObject>();
                GameObject.CollectTree(go, all);
                foreach (var g in moved) {
                    if (!all.Contains(g) && g.m_Live && g.activeInHierarchy) ActivateTree(g);
                }
                foreach (var g in all) {
                    foreach (var c in g.m_Components) {
                        var mb = c as MonoBehaviour;
                        if (mb != null) Coroutines.StopAll(mb);
                        c.m_Destroyed = true;
                    }
                    g.m_Destroyed = true;
                }
                return;
            }
            var comp = obj as Component;
            if (comp != null) {
                if (comp is Transform) {
                    Debug.LogError("Can't destroy Transform component.");
                    return;
                }
                var mb = comp as MonoBehaviour;
                if (mb != null && comp.gameObject.m_Live) {
                    if (mb.m_OnEnableCalled) {
                        mb.m_OnEnableCalled = false;
                        Messages.Call(mb, "OnDisable");
                    }
                    if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                    Coroutines.StopAll(mb);
                }
                comp.gameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
                return;
            }
            var so = obj as ScriptableObject;
            if (so != null) {
                Messages.Call(so, "OnDisable");
                Messages.Call(so, "OnDestroy");
                s_Assets.Remove(so);
            }
            obj.m_Destroyed = true;
        }

        // Every object that is not destroyed, prefabs and objects not yet live included.
        internal static IEnumerable<Object> AllObjects(Type type) {
            foreach (var so in s_Assets.ToArray()) {
                if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
            }
            foreach (var go in s_Objects.ToArray()) {
                if (go.m_Destroyed) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray()) {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type) {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) {
                foreach (var so in s_Assets.ToArray()) {
                    if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
                }
                yield break;
            }
            foreach (var go in LiveObjects()) {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject) || type == typeof(Object)) {
                    yield return go;
                    if (type == typeof(GameObject)) continue;
                }
                foreach (var c in go.m_Components.ToArray()) {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }
    }
}
