// Instantiate's deep copy for the engine stand-in: the object tree, its components and their fields,
// with references into the copied tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    internal static class Cloner {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly HashSet<Type> bases = new HashSet<Type> {
            typeof (Object), typeof (Component), typeof (Behaviour), typeof (MonoBehaviour), typeof (Transform), typeof (ScriptableObject)
        };

        internal static object Create (Type t) {
            return t.GetConstructor (All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance (t, true) : RuntimeHelpers.GetUninitializedObject (t);
        }

        internal static bool IsList (Type t) { return t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>); }
        internal static bool Plain (Type t) {
            return t.IsClass && t.IsDefined (typeof (SerializableAttribute), false) && !typeof (Object).IsAssignableFrom (t) && !typeof (Delegate).IsAssignableFrom (t)
                && t.Assembly != typeof (object).Assembly && !(t.Namespace ?? "").StartsWith ("System");
        }

        // Instance fields below the engine base classes; serialized: public or [SerializeField] only.
        internal static IEnumerable<FieldInfo> Fields (Type type, bool serialized) {
            for (var t = type; t != null && !bases.Contains (t); t = t.BaseType)
                foreach (var f in t.GetFields (All))
                    if (!f.IsDefined (typeof (NonSerializedAttribute)) && !f.IsInitOnly && !typeof (Delegate).IsAssignableFrom (f.FieldType)
                        && (!serialized || f.IsPublic || f.IsDefined (typeof (SerializeField))))
                        yield return f;
        }

        static bool Copyable (Type t) {
            // This stub copies any array or List, including multidimensional arrays and lists of
            // lists. Unity's serializer copies neither.
            return t.IsValueType || t == typeof (string) || typeof (Object).IsAssignableFrom (t) || t.IsArray || IsList (t) || Plain (t);
        }

        /// <summary>
        /// This stub copies every instance field that Fields returns with serialized false, private
        /// ones included. Unity's Instantiate copies only serialized fields, so there a clone's
        /// private unserialized fields keep the values its initializers give.
        /// </summary>
        static void CopyFields (object src, object dst, Dictionary<Object, Object> map, int depth = 0) {
            foreach (var f in Fields (src.GetType (), false))
                if (Copyable (f.FieldType)) f.SetValue (dst, Copy (f.GetValue (src), map, depth));
        }

        static object Copy (object v, Dictionary<Object, Object> map, int depth) {
            switch (v) {
                case null: return null;
                case Object o: return map != null && map.TryGetValue (o, out var m) ? m : o;
                case Array a:
                    var arr = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue (Copy (a.GetValue (i), map, depth), i);
                    return arr;
                case IList l when IsList (v.GetType ()):
                    var list = (IList)Activator.CreateInstance (v.GetType ());
                    foreach (var x in l) list.Add (Copy (x, map, depth));
                    return list;
            }
            if (!Plain (v.GetType ()) || depth > 8) return v;
            var r = Create (v.GetType ());
            CopyFields (v, r, map, depth + 1);
            return r;
        }

        internal static Object Clone (Object original, Transform parent, bool world, Vector3? pos, Quaternion? rot) {
            if (!original) throw new ArgumentException ("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) {
                var so = (Object)Create (original.GetType ());
                CopyFields (original, so, null);
                so.name = original.name + "(Clone)";
                return so;
            }
            var map = new Dictionary<Object, Object> ();
            GameObject root;
            Engine.loading++;
            try {
                root = Tree (src, map);
                foreach (var kv in map) if (kv.Key is Component c && !(c is Transform)) CopyFields (c, kv.Value, map);
            } finally {
                Engine.loading--;
            }
            root.name = src.name + "(Clone)";
            if (src.tr.parentT != null) {
                root.tr.lp = src.tr.position;
                root.tr.lr = src.tr.rotation;
            }
            if (parent != null) root.tr.SetParent (parent, world);
            if (pos.HasValue) {
                root.tr.position = pos.Value;
                root.tr.rotation = rot.Value;
            }
            Engine.Activate (root);
            return original is Component ? map[original] : root;
        }

        static GameObject Tree (GameObject src, Dictionary<Object, Object> map) {
            var g = new GameObject (src.name) { self = src.self, tag = src.tag, placeholder = src.placeholder };
            map[src] = g;
            foreach (var c in src.comps) {
                if (c is Transform) continue;
                var n = g.AddComponent (c.GetType ());
                if (c is Behaviour b) ((Behaviour)n).on = b.on;
                map[c] = n;
            }
            if (src.tr is RectTransform sr) CopyFields (sr, g.ToRect (), null);
            g.tr.lp = src.tr.lp;
            g.tr.lr = src.tr.lr;
            g.tr.ls = src.tr.ls;
            map[src.tr] = g.tr;
            foreach (var k in src.tr.kids) {
                var kg = Tree (k.go, map);
                kg.tr.parentT = g.tr;
                g.tr.kids.Add (kg.tr);
            }
            return g;
        }
    }
}
