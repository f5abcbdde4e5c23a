// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes read from Resources/Scenes/<name>.json,
// loaded at the end of a frame (single or additive).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class AsyncOperation : YieldInstruction {
        internal Action run;
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish () {
            progress = 1;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement {
    internal class SceneInfo {
        internal string name;
    }

    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        internal SceneInfo info;
        public string name { get { return info?.name; } }
    }

    public static class SceneManager {
        internal static readonly List<SceneInfo> loaded = new List<SceneInfo> ();
        internal static readonly SceneInfo ddol = new SceneInfo { name = "DontDestroyOnLoad" };
        internal static SceneInfo active;
        static readonly List<AsyncOperation> ops = new List<AsyncOperation> ();
        static List<string> build;

        static SceneManager () { Reset (); }

        internal static List<string> BuildScenes () {
            return build ?? (build = Loader.Read ("Scenes/BuildSettings")?["scenes"]?.ToObject<List<string>> () ?? new List<string> ());
        }

        internal static void Reset () {
            loaded.Clear ();
            ops.Clear ();
            build = null;
            loaded.Add (active = new SceneInfo { name = "Untitled" });
        }

        public static Scene GetActiveScene () { return new Scene { info = active }; }

        public static void LoadScene (string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            if (Engine.inFrame) Queue (() => Load (sceneName, mode));
            else Load (sceneName, mode);
        }
        public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
            return Queue (() => Load (sceneName, mode));
        }
        public static AsyncOperation UnloadSceneAsync (string sceneName) {
            var s = loaded.FirstOrDefault (x => x.name == sceneName);
            if (s == null) {
                Debug.LogWarning ("Scene to unload is invalid: " + sceneName);
                return null;
            }
            return Queue (() => Unload (s));
        }
        public static AsyncOperation UnloadSceneAsync (Scene scene) { return UnloadSceneAsync (scene.name); }

        static AsyncOperation Queue (Action run) {
            var op = new AsyncOperation { run = run };
            ops.Add (op);
            return op;
        }

        internal static void Process () {
            foreach (var op in ops.ToList ()) {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) return;
                ops.Remove (op);
                op.run ();
                op.Finish ();
            }
        }

        static List<GameObject> Roots (Func<SceneInfo, bool> which) {
            return Engine.objects.Where (o => o.Live && o.tr.parentT == null && which (o.home)).ToList ();
        }

        static void Load (string name, LoadSceneMode mode) {
            // Any name with a JSON file loads and the build scene list is never checked, unlike
            // Unity, which loads only scenes in the build settings.
            var doc = Loader.Read ("Scenes/" + name);
            if (doc == null) {
                Debug.LogError ("Scene '" + name + "' couldn't be loaded: no Resources/Scenes/" + name + ".json");
                return;
            }
            if (mode == LoadSceneMode.Single) {
                foreach (var g in Roots (s => s != ddol)) Engine.DestroyNow (g);
                loaded.Clear ();
            }
            var scene = new SceneInfo { name = name };
            loaded.Add (scene);
            if (mode == LoadSceneMode.Single) active = scene;
            Loader.BuildScene (doc, scene);
            foreach (var g in Roots (s => s == scene)) Engine.Activate (g);
        }

        static void Unload (SceneInfo scene) {
            foreach (var g in Roots (s => s == scene)) Engine.DestroyNow (g);
            loaded.Remove (scene);
            // Unloading the last scene leaves a new empty scene here, while Unity refuses to
            // unload the last loaded scene.
            if (loaded.Count == 0) loaded.Add (new SceneInfo { name = "Untitled" });
            if (active == scene) active = loaded[0];
        }
    }
}
