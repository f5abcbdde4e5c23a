// Stand-in for UnityEngine.GameObject: components, activation, tags, finding and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object {
        internal readonly List<Component> comps = new List<Component> ();
        internal Transform tr;
        internal bool self = true, placeholder, template;
        internal SceneInfo home;
        public string tag = "Untagged";

        public GameObject (string name, params Type[] components) {
            this.name = name;
            template = Engine.limbo > 0;
            home = Engine.target ?? SceneManager.active;
            tr = new Transform ();
            Attach (tr);
            Engine.objects.Add (this);
            foreach (var t in components) AddComponent (t);
        }

        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return self; } }
        /// <summary>
        /// A destroyed object simply reads as inactive here, while Unity throws
        /// MissingReferenceException when a destroyed object is used.
        /// </summary>
        public bool activeInHierarchy { get { return !destroyed && Chain && !tr.root.gameObject.template; } }
        internal bool Chain { get { return self && (tr.parent == null || tr.parent.gameObject.Chain); } }
        internal bool Live { get { return !destroyed && !tr.root.gameObject.template; } }
        internal SceneInfo Home { get { return tr.root.gameObject.home; } }

        public void SetActive (bool value) {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Engine.Changed (this, was);
        }

        public bool CompareTag (string t) { return tag == t; }

        internal void Attach (Component c) {
            c.go = this;
            comps.Add (c);
            Engine.comps.Add (c);
        }

        internal RectTransform ToRect () {
            if (tr is RectTransform r) return r;
            var old = tr;
            r = new RectTransform { lp = old.lp, lr = old.lr, ls = old.ls, parentT = old.parentT };
            r.go = this;
            r.kids.AddRange (old.kids);
            foreach (var k in r.kids) k.parentT = r;
            if (old.parentT != null) old.parentT.kids[old.parentT.kids.IndexOf (old)] = r;
            comps[comps.IndexOf (old)] = r;
            Engine.comps.Add (r);
            old.destroyed = true;
            tr = r;
            return r;
        }

        public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
        public Component AddComponent (Type t) {
            if (typeof (Transform).IsAssignableFrom (t)) return t == typeof (RectTransform) ? ToRect () : tr;
            if (t.Namespace == "UnityEngine.UI" || t == typeof (Canvas)) ToRect ();
            var c = (Component)Cloner.Create (t);
            Attach (c);
            if (Engine.loading == 0 && activeInHierarchy && c is MonoBehaviour mb) Engine.Awaken (mb);
            return c;
        }

        public T GetComponent<T> () { return (T)(object)GetComponent (typeof (T)); }
        public Component GetComponent (Type t) {
            foreach (var c in comps) if (t.IsInstanceOfType (c)) return c;
            // On a placeholder object, a missing concrete component is added and returned, where
            // Unity's GetComponent gives null.
            if (placeholder && typeof (Component).IsAssignableFrom (t) && !t.IsAbstract) return AddComponent (t);
            return null;
        }
        public T[] GetComponents<T> () { return comps.OfType<T> ().ToArray (); }

        IEnumerable<GameObject> Tree (bool inactive) {
            if (!inactive && !Chain) yield break;
            yield return this;
            foreach (var k in tr.kids.ToList ())
                foreach (var g in k.gameObject.Tree (inactive)) yield return g;
        }
        public T GetComponentInChildren<T> (bool includeInactive = false) {
            return GetComponentsInChildren<T> (includeInactive).FirstOrDefault ();
        }
        public T[] GetComponentsInChildren<T> (bool includeInactive = false) {
            return Tree (includeInactive).SelectMany (g => g.comps.OfType<T> ()).ToArray ();
        }
        public T GetComponentInParent<T> () {
            for (var t = tr; t != null; t = t.parent) {
                var c = t.gameObject.comps.OfType<T> ().FirstOrDefault ();
                if (c != null) return c;
            }
            return default (T);
        }

        /// <summary>
        /// The options argument is ignored here, so no error is logged when nothing receives the
        /// message. Unity logs one when RequireReceiver is given.
        /// </summary>
        public void BroadcastMessage (string methodName, SendMessageOptions options) {
            foreach (var g in Tree (false))
                foreach (var c in g.comps.OfType<MonoBehaviour> ().ToList ()) Engine.Send (c, methodName);
        }

        public static GameObject Find (string name) {
            if (name.Contains ("/")) {
                var g = Engine.FindPath (name.TrimStart ('/'));
                return g != null && g.activeInHierarchy ? g : null;
            }
            return Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy);
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub (and an empty array below), unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag (string tag) {
            return Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag (string tag) {
            return Engine.objects.Where (o => o.tag == tag && o.activeInHierarchy).ToArray ();
        }
    }
}
