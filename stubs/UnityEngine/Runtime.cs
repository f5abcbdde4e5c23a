// Stand-ins for UnityEngine.Time, Input, Application and PlayerPrefs (kept in one JSON file).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
    public static class Time {
        internal static double timeD, unscaledD;
        public static float time { get { return (float)timeD; } }
        public static float realtimeSinceStartup { get { return (float)unscaledD; } }
        public static float deltaTime { get; private set; } = Engine.Frame;
        public static float unscaledDeltaTime { get { return Engine.Frame; } }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Reset () {
            timeD = unscaledD = 0;
            frameCount = 0;
            timeScale = 1;
            deltaTime = Engine.Frame;
        }
        internal static void Advance () {
            frameCount++;
            deltaTime = Engine.Frame * timeScale;
            // realtimeSinceStartup is frame count over 30 here, not wall-clock time as in Unity.
            unscaledD = frameCount / 30.0;
            timeD += deltaTime;
        }
    }

    public static class Input {
        internal static HashSet<KeyCode> pending = new HashSet<KeyCode> (), down = new HashSet<KeyCode> ();
        internal static bool held, tap, cur, prev;
        public static Vector3 mousePosition { get; internal set; }

        internal static void Reset () {
            pending.Clear ();
            down.Clear ();
            held = tap = cur = prev = false;
        }
        internal static void Advance () {
            down = pending;
            pending = new HashSet<KeyCode> ();
            prev = cur;
            cur = held || tap;
            tap = false;
        }
        public static bool GetKeyDown (KeyCode key) { return down.Contains (key); }
        /// <summary>
        /// Same as GetKeyDown here, true only on the frame the key was queued, while Unity's GetKey
        /// stays true as long as the key is held.
        /// </summary>
        public static bool GetKey (KeyCode key) { return down.Contains (key); }
        public static bool GetMouseButtonDown (int button) { return button == 0 && cur && !prev; }
        public static bool GetMouseButton (int button) { return button == 0 && cur; }
        public static bool GetMouseButtonUp (int button) { return button == 0 && !cur && prev; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application {
        /// <summary>
        /// Defaults to 30 here, while Unity's default is -1.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void OpenURL (string url) { Debug.Log ("OpenURL " + url); }
        public static void Quit () {
            Engine.QuitRequested = true;
            Engine.Broadcast ("OnApplicationQuit");
        }
    }

    public static class PlayerPrefs {
        static JObject data;
        static JObject Data { get { if (data == null) Load (); return data; } }
        public static string PathName { get { return Environment.GetEnvironmentVariable ("PLAYERPREFS_PATH") ?? "playerprefs.json"; } }

        internal static void Load () {
            data = File.Exists (PathName) ? JObject.Parse (File.ReadAllText (PathName)) : new JObject ();
        }
        public static void Save () { File.WriteAllText (PathName, Data.ToString ()); }

        /// <summary>
        /// Each set writes the file at once, while Unity writes PlayerPrefs to disk only on Save or
        /// quit.
        /// </summary>
        static void Set (string key, JToken value) { Data[key] = value; Save (); }
        public static void SetInt (string key, int value) { Set (key, value); }
        public static void SetString (string key, string value) { Set (key, value); }
        public static int GetInt (string key, int defaultValue = 0) {
            return Data[key]?.Type == JTokenType.Integer ? (int)Data[key] : defaultValue;
        }
        public static string GetString (string key, string defaultValue = "") {
            return Data[key]?.Type == JTokenType.String ? (string)Data[key] : defaultValue;
        }
        public static bool HasKey (string key) { return Data[key] != null; }
    }
}
