// Stand-in for UnityEngine.Resources, and the reader of scene/prefab/asset JSON with the placeholder rule
// for what the Editor would have filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Resources {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object> ();

        public static T Load<T> (string path) where T : Object { return (T)Load (path, typeof (T)); }
        public static Object Load (string path, Type systemTypeInstance) {
            var t = systemTypeInstance;
            if (!cache.TryGetValue (path, out var o)) {
                var doc = Loader.Read (path);
                if (doc != null) o = Loader.Asset (doc, path);
                else if (!typeof (Component).IsAssignableFrom (t) && !typeof (ScriptableObject).IsAssignableFrom (t)
                    && t != typeof (GameObject) && t != typeof (Object) && !t.IsAbstract) {
                    // When no file exists and the type is a concrete Object type that is not a
                    // component, ScriptableObject or GameObject, this stub makes a blank instance
                    // named after the path, caches it and returns it. Unity returns null for a
                    // path with no asset.
                    o = cache[path] = (Object)Cloner.Create (t);
                    o.name = Path.GetFileName (path);
                }
            }
            return Adapt (o, t);
        }

        public static AsyncOperation UnloadUnusedAssets () {
            var op = new AsyncOperation ();
            // Nothing is unloaded here, and the operation is already finished when returned,
            // whereas Unity frees unused assets.
            op.Finish ();
            return op;
        }

        internal static Object Adapt (Object o, Type t) {
            if (o == null || t.IsInstanceOfType (o)) return o;
            var g = o as GameObject ?? (o as Component)?.gameObject;
            if (g == null) return null;
            if (t == typeof (GameObject)) return g;
            return typeof (Component).IsAssignableFrom (t) ? g.GetComponent (t) : null;
        }
    }

    internal sealed class Loader {
        static Dictionary<string, Type> types;
        static bool dirLoaded;
        readonly List<GameObject> roots = new List<GameObject> ();
        readonly List<(object target, JObject fields)> pending = new List<(object, JObject)> ();
        // Fields the data sets to null, which the Editor leaves empty.
        readonly HashSet<(object, string)> nulls = new HashSet<(object, string)> ();
        GameObject prefab;
        bool assetOnly;

        internal static JToken Read (string path) {
            var p = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists (p) ? JToken.Parse (File.ReadAllText (p)) : null;
        }

        internal static Type FindType (string name) {
            if (name == null) return null;
            if (types == null) Index ();
            if (!types.ContainsKey (name) && !dirLoaded) {
                dirLoaded = true;
                foreach (var f in Directory.GetFiles (AppContext.BaseDirectory, "*.dll"))
                    try { Assembly.LoadFrom (f); } catch (Exception) { }
                Index ();
            }
            return types.TryGetValue (name, out var t) ? t : null;
        }
        static void Index () {
            types = new Dictionary<string, Type> ();
            var all = new List<Type> ();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ()) {
                if (asm != typeof (Object).Assembly && !asm.GetReferencedAssemblies ().Any (n => n.Name == "Stubs")) continue;
                try { all.AddRange (asm.GetTypes ()); } catch (ReflectionTypeLoadException e) { all.AddRange (e.Types.Where (x => x != null)); }
            }
            all.RemoveAll (t => !typeof (Object).IsAssignableFrom (t));
            foreach (var t in all) types.TryAdd (t.FullName, t);
            foreach (var t in all) types.TryAdd (t.Name, t);
        }

        internal static void BuildScene (JToken doc, SceneInfo scene) {
            var l = new Loader ();
            var before = Engine.target;
            Engine.target = scene;
            Engine.loading++;
            try {
                foreach (var o in doc["objects"] ?? new JArray ()) l.roots.Add (l.Build (o, null));
                l.Finish ();
            } finally {
                Engine.loading--;
                Engine.target = before;
            }
        }

        // A prefab (first entry of "objects") as a template kept out of the scenes, or a ScriptableObject asset.
        internal static Object Asset (JToken doc, string path) {
            var l = new Loader ();
            if (doc["objects"] is JArray a && a.Count > 0) {
                Engine.limbo++;
                Engine.loading++;
                try {
                    Resources.cache[path] = l.prefab = l.Build (a[0], null);
                    l.roots.Add (l.prefab);
                    l.Finish ();
                } finally {
                    Engine.limbo--;
                    Engine.loading--;
                }
                return l.prefab;
            }
            var type = FindType ((string)doc["type"]);
            if (type == null || !typeof (ScriptableObject).IsAssignableFrom (type)) {
                Debug.LogWarning ("Resources/" + path + ": unknown asset type " + doc["type"]);
                return null;
            }
            var so = (ScriptableObject)Cloner.Create (type);
            so.name = Path.GetFileName (path);
            Resources.cache[path] = so;
            if (doc["fields"] is JObject f) l.pending.Add ((so, f));
            l.assetOnly = true;
            l.Finish (so);
            Engine.Send (so, "Awake");
            Engine.Send (so, "OnEnable");
            return so;
        }

        static Vector3 Vec (JToken t, Vector3 d) {
            return t is JArray a ? new Vector3 ((float)a[0], (float)a[1], a.Count > 2 ? (float)a[2] : 0) : d;
        }

        GameObject Build (JToken o, Transform parent) {
            var g = new GameObject ((string)o["name"] ?? "GameObject") {
                self = (bool?)o["active"] ?? true, tag = (string)o["tag"] ?? "Untagged"
            };
            if (parent != null) {
                g.tr.parentT = parent;
                parent.kids.Add (g.tr);
                if (parent is RectTransform) g.ToRect ();
            }
            foreach (var c in o["components"] ?? new JArray ()) {
                var t = FindType ((string)c["type"]);
                if (t == null || !typeof (Component).IsAssignableFrom (t) || t.IsAbstract) {
                    Debug.LogWarning ("unknown component type " + c["type"] + " on " + g.name);
                    continue;
                }
                var comp = g.AddComponent (t);
                if (c["enabled"] != null && comp is Behaviour b) b.on = (bool)c["enabled"];
                if (c["fields"] is JObject f) pending.Add ((comp, f));
            }
            g.tr.lp = Vec (o["position"], Vector3.zero);
            g.tr.lr = Quaternion.Euler (Vec (o["rotation"], Vector3.zero));
            g.tr.ls = Vec (o["scale"], Vector3.one);
            foreach (var ch in o["children"] ?? new JArray ()) Build (ch, g.tr);
            return g;
        }

        void Finish (params object[] extra) {
            foreach (var (target, fields) in pending) SetFields (target is Transform t ? t.gameObject.transform : target, fields);
            var queue = extra.ToList ();
            foreach (var r in roots) queue.AddRange (r.GetComponentsInChildren<Component> (true).Where (c => !(c is Transform)));
            for (int i = 0; i < queue.Count; i++) Fill (queue[i], queue, 0);
        }

        void SetFields (object target, JObject fields) {
            var type = target.GetType ();
            foreach (var p in fields.Properties ()) {
                if (p.Value.Type == JTokenType.Null) nulls.Add ((target, p.Name));
                try {
                    var f = Cloner.Fields (type, true).FirstOrDefault (x => x.Name == p.Name);
                    var pr = f == null ? type.GetProperty (p.Name) : null;
                    if (f != null) f.SetValue (target, Convert (p.Value, f.FieldType, f.GetValue (target)));
                    else if (pr != null && pr.CanWrite) pr.SetValue (target, Convert (p.Value, pr.PropertyType, null));
                    else Debug.LogWarning ("unknown field " + type.Name + "." + p.Name);
                } catch (Exception e) {
                    Debug.LogWarning ("bad value for " + type.Name + "." + p.Name + ": " + e.Message);
                }
            }
        }

        object Convert (JToken v, Type t, object existing) {
            if (v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance (t) : null;
            if (typeof (Object).IsAssignableFrom (t)) return Ref (v, t);
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse (t, (string)v, true) : Enum.ToObject (t, (long)v);
            if (v is JArray a) {
                if (t.IsArray || Cloner.IsList (t)) {
                    var e = t.IsArray ? t.GetElementType () : t.GetGenericArguments ()[0];
                    var items = a.Select (x => Convert (x, e, null)).ToList ();
                    if (!t.IsArray) {
                        var list = (IList)Activator.CreateInstance (t);
                        foreach (var x in items) list.Add (x);
                        return list;
                    }
                    var arr = Array.CreateInstance (e, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue (items[i], i);
                    return arr;
                }
                if (t == typeof (Quaternion) && a.Count == 3) return Quaternion.Euler (Vec (a, Vector3.zero));
                foreach (var c in t.GetConstructors ()) {
                    var ps = c.GetParameters ();
                    if (ps.Length >= a.Count && ps.Count (q => !q.IsOptional) <= a.Count && ps.All (q => q.ParameterType.IsPrimitive))
                        return c.Invoke (ps.Select ((q, i) => i < a.Count ? a[i].ToObject (q.ParameterType) : q.DefaultValue).ToArray ());
                }
            }
            if (v is JObject o) {
                var inst = existing ?? Cloner.Create (t);
                SetFields (inst, o);
                return inst;
            }
            return v.ToObject (t);
        }

        Object Ref (JToken v, Type t) {
            var o = v as JObject;
            if (o?["asset"] != null) return Resources.Load ((string)o["asset"], t);
            if (o?["ref"] == null) {
                Debug.LogWarning ("bad reference " + v);
                return null;
            }
            var g = Resolve ((string)o["ref"]);
            var r = Resources.Adapt (g, t);
            if (r == null) Debug.LogWarning ("no " + t.Name + " at " + o["ref"]);
            return r;
        }

        GameObject Resolve (string path) {
            // References are resolved by name path, so among objects with the same name the first
            // match wins. Unity's scene data refers to objects by identity rather than by name.
            if (prefab != null) return path == "" ? prefab : prefab.tr.Find (path)?.gameObject;
            var parts = path.Split (new[] { '/' }, 2);
            foreach (var r in roots.Where (r => r.name == parts[0])) {
                var t = parts.Length == 1 ? r.tr : r.tr.Find (parts[1]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        // The placeholder rule: serialized references still null get an existing instance or a blank one.
        void Fill (object target, List<object> queue, int depth) {
            foreach (var f in Cloner.Fields (target.GetType (), true)) {
                var ft = f.FieldType;
                var v = f.GetValue (target);
                if (typeof (Object).IsAssignableFrom (ft)) {
                    // A field hidden from the Inspector is one the Editor never fills.
                    if (v == null && !f.IsDefined (typeof (HideInInspector)) && !nulls.Contains ((target, f.Name)) && (v = Blank (ft, f.Name, queue)) != null) f.SetValue (target, v);
                } else if (ft.IsArray || Cloner.IsList (ft)) {
                    if (v == null) f.SetValue (target, ft.IsArray ? Array.CreateInstance (ft.GetElementType (), 0) : Activator.CreateInstance (ft));
                    else if (depth < 5) foreach (var x in (IList)v) if (x != null && Cloner.Plain (x.GetType ())) Fill (x, queue, depth + 1);
                } else if (Cloner.Plain (ft) && !ft.IsAbstract && depth < 5) {
                    if (v == null) f.SetValue (target, v = Cloner.Create (ft));
                    Fill (v, queue, depth + 1);
                }
            }
        }

        object Blank (Type ft, string name, List<object> queue) {
            bool comp = typeof (Component).IsAssignableFrom (ft);
            if (ft == typeof (GameObject) || comp) {
                if (assetOnly) return null;
                if (typeof (Transform).IsAssignableFrom (ft)) return Placeholder (name).AddComponent (ft);
                if (ft == typeof (GameObject)) return Placeholder (name);
                // Game and library scripts (and the camera) are shared; built-in parts such as Text never are.
                if (!(ft.Namespace ?? "").StartsWith ("UnityEngine") || ft == typeof (Camera)) {
                    var found = (prefab == null ? null : prefab.GetComponentsInChildren<Component> (true).FirstOrDefault (ft.IsInstanceOfType))
                        ?? Engine.Find (ft, true).FirstOrDefault ();
                    if (found != null) return found;
                }
                if (ft.IsAbstract) return null;
                var c = Placeholder (name).AddComponent (ft);
                queue.Add (c);
                return c;
            }
            if (ft.IsAbstract || ft == typeof (Object)) return null;
            var a = (Object)Cloner.Create (ft);
            a.name = name;
            queue.Add (a);
            return a;
        }

        GameObject Placeholder (string name) {
            var g = new GameObject (name) { placeholder = true };
            if (prefab != null) {
                g.tr.parentT = prefab.tr;
                prefab.tr.kids.Add (g.tr);
            }
            return g;
        }
    }
}
