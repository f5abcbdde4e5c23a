// The engine stand-in's driver: frame loop, messages by name, activation, destroying, and the API
// the host and tests use to run frames and give input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        // A singleton's live component: the cached one, else the scene's, else one made on a new object.
        internal static T FindOrMake<T> (ref T cached, string name = null) where T : Component {
            if (cached == null) cached = Object.FindObjectOfType<T> ();
            if (cached == null) cached = new GameObject (name ?? typeof (T).Name).AddComponent<T> ();
            return cached;
        }

        // A library's hidden runner: made on first use, kept across scene loads, made again once destroyed.
        internal static T Runner<T> (ref T cached, string name) where T : Component {
            if (cached == null) {
                var go = new GameObject (name);
                Object.DontDestroyOnLoad (go);
                cached = go.AddComponent<T> ();
            }
            return cached;
        }

        internal const float Frame = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject> ();
        internal static readonly List<Component> comps = new List<Component> ();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)> ();
        internal static int loading, limbo;
        internal static SceneInfo target;
        internal static bool inFrame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

        public static event Action OnReset;
        public static bool QuitRequested { get; set; }
        public static string FirstSceneName { get { return SceneManager.BuildScenes ().FirstOrDefault (); } }
        public static IEnumerable<GameObject> AllObjects { get { return objects.Where (o => o.Live).ToList (); } }

        public static GameObject FindPath (string path) {
            var parts = path.Split ('/');
            foreach (var r in objects.ToList ()) {
                if (!r.Live || r.tr.parentT != null || r.name != parts[0]) continue;
                var t = r.tr;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.kids.FirstOrDefault (k => k.name == parts[i]);
                if (t != null) return t.go;
            }
            return null;
        }

        public static void Reset () {
            foreach (var g in objects.Where (o => !o.destroyed && o.tr.parentT == null).ToList ()) DestroyNow (g);
            foreach (var o in objects) o.destroyed = true;
            foreach (var c in comps) c.destroyed = true;
            objects.Clear ();
            comps.Clear ();
            destroyQueue.Clear ();
            Coroutine.all.Clear ();
            Time.Reset ();
            Input.Reset ();
            Physics2D.touching.Clear ();
            Resources.cache.Clear ();
            SceneManager.Reset ();
            PlayerPrefs.Load ();
            QuitRequested = false;
            loading = limbo = 0;
            target = null;
            OnReset?.Invoke ();
        }

        public static void Step () {
            inFrame = true;
            try {
                Time.Advance ();
                Input.Advance ();
                var list = comps.OfType<MonoBehaviour> ().ToList ();
                foreach (var b in list) if (Runs (b) && !b.started) { b.started = true; Send (b, "Start"); }
                foreach (var b in list) if (Runs (b) && b.started) Send (b, "Update");
                Coroutine.Run (false);
                // Physics2D.Step runs once per frame here, after Update and the coroutine pass.
                // Unity steps 2D physics in its fixed-step loop, before Update.
                Physics2D.Step ();
                foreach (var b in comps.OfType<MonoBehaviour> ().ToList ()) if (Runs (b) && b.started) Send (b, "LateUpdate");
                Coroutine.Run (true);
                List<(Object obj, float at)> due;
                while ((due = destroyQueue.Where (d => d.at <= Time.time).ToList ()).Count > 0) {
                    destroyQueue.RemoveAll (d => d.at <= Time.time);
                    foreach (var d in due) DestroyNow (d.obj);
                }
                objects.RemoveAll (o => o.destroyed);
                comps.RemoveAll (c => c.destroyed);
                SceneManager.Process ();
            } finally {
                inFrame = false;
            }
        }

        static int Frames (float seconds) { return (int)Math.Ceiling (seconds / Frame - 0.001); }
        public static void Run (float seconds) {
            for (int i = Frames (seconds); i > 0; i--) Step ();
        }
        public static bool RunUntil (Func<bool> condition, float maxSeconds) {
            for (int i = Frames (maxSeconds); i > 0 && !condition (); i--) Step ();
            return condition ();
        }

        public static void SetApplicationPause (bool paused) { Broadcast ("OnApplicationPause", paused); }
        internal static void Broadcast (string message, object arg = null) {
            foreach (var b in comps.OfType<MonoBehaviour> ().ToList ()) if (!b.destroyed && b.go.activeInHierarchy) Send (b, message, arg);
        }

        public static void PressKey (KeyCode key) { Input.pending.Add (key); }
        public static void Tap () {
            Input.tap = true;
            Input.mousePosition = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0);
        }
        public static void HoldPointer (Vector3 worldPosition) {
            Input.held = true;
            var cam = Camera.main;
            Input.mousePosition = cam != null ? cam.WorldToScreenPoint (worldPosition) : Camera.ToScreen (worldPosition, Vector3.zero, 5);
        }
        public static void ReleasePointer () { Input.held = false; }

        static bool Runs (MonoBehaviour b) { return !b.destroyed && b.on && b.go.activeInHierarchy; }

        internal static IEnumerable<Object> Find (Type t, bool inactive) {
            if (t == typeof (GameObject)) return objects.Where (o => inactive ? o.Live : o.activeInHierarchy).ToList ();
            return comps.Where (c => t.IsInstanceOfType (c) && !c.destroyed && (inactive ? c.go.Live : c.go.activeInHierarchy)).ToList ();
        }

        internal static MethodInfo Method (Type t, string name) {
            if (!methods.TryGetValue ((t, name), out var m)) {
                for (var x = t; m == null && x != null && x != typeof (MonoBehaviour) && x != typeof (ScriptableObject); x = x.BaseType)
                    m = x.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault (i => i.Name == name && i.GetParameters ().Length <= 1);
                methods[(t, name)] = m;
            }
            return m;
        }

        internal static void Send (Object target, string name, object arg = null) {
            var m = Method (target.GetType (), name);
            if (m == null) return;
            try {
                var r = m.Invoke (target, m.GetParameters ().Length == 0 ? null : new[] { arg });
                // Any message found here that returns an IEnumerator is started as a coroutine,
                // including Update and Awake. In Unity only some messages, Start among them, may
                // be coroutines.
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine (e);
            } catch (TargetInvocationException e) {
                Report (target.GetType ().Name + "." + name, e.InnerException);
            }
        }

        // An exception in game code is logged (without the reflection frames) and the frame goes on, as in Unity.
        internal static void Report (string where, Exception e) {
            var stack = (e.StackTrace ?? "").Split ('\n').TakeWhile (l => !l.Contains (" System.Reflection."));
            Debug.LogError (where + ": " + e.GetType ().Name + ": " + e.Message + "\n" + string.Join ("\n", stack));
        }

        internal static void Changed (GameObject go, bool was) {
            bool now = go.activeInHierarchy;
            if (was && !now) Deactivate (go);
            else if (!was && now) Activate (go);
        }
        internal static void Activate (GameObject go) {
            if (!go.activeInHierarchy) return;
            foreach (var mb in go.comps.OfType<MonoBehaviour> ().ToList ()) if (!mb.destroyed && go.activeInHierarchy) Awaken (mb);
            foreach (var k in go.tr.kids.ToList ()) Activate (k.go);
        }
        internal static void Awaken (MonoBehaviour mb) {
            if (!mb.awoken) { mb.awoken = true; Send (mb, "Awake"); }
            if (mb.on && !mb.destroyed && mb.go.activeInHierarchy) Enable (mb);
        }
        internal static void Enable (MonoBehaviour mb) {
            if (mb.enabledCalled) return;
            mb.enabledCalled = true;
            Send (mb, "OnEnable");
        }
        internal static void Disable (MonoBehaviour mb) {
            if (!mb.enabledCalled) return;
            mb.enabledCalled = false;
            Send (mb, "OnDisable");
        }
        internal static void Deactivate (GameObject go) {
            foreach (var mb in go.comps.OfType<MonoBehaviour> ().ToList ()) {
                Coroutine.Stop (c => c.owner == mb);
                Disable (mb);
            }
            foreach (var k in go.tr.kids.ToList ()) Deactivate (k.go);
        }

        internal static void DestroyNow (Object o) {
            // Destroying a Transform is silently skipped in this stub, while Unity logs an error
            // for it.
            if (!o || o is Transform) return;
            if (o is GameObject g) {
                if (g.activeInHierarchy) Deactivate (g);
                Kill (g);
                g.tr.parentT?.kids.Remove (g.tr);
            } else if (o is Component c) {
                if (c is MonoBehaviour mb) {
                    Disable (mb);
                    Coroutine.Stop (x => x.owner == mb);
                    if (mb.awoken) Send (mb, "OnDestroy");
                }
                c.go.comps.Remove (c);
                c.destroyed = true;
            } else o.destroyed = true;
        }
        static void Kill (GameObject g) {
            foreach (var k in g.tr.kids.ToList ()) Kill (k.go);
            foreach (var c in g.comps.ToList ()) {
                if (c is MonoBehaviour mb && mb.awoken) {
                    Coroutine.Stop (x => x.owner == mb);
                    Send (mb, "OnDestroy");
                }
                c.destroyed = true;
            }
            g.destroyed = true;
        }
    }
}
