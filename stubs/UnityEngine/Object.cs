// Stand-in for UnityEngine.Object: names, the destroyed-equals-null rule, Instantiate, Destroy, finding.
using System;
using System.Linq;

namespace UnityEngine {
    public class Object {
        static int nextId;
        readonly int id = ++nextId;
        string _name = "";
        internal bool destroyed;

        public string name {
            get { return this is Component c ? c.gameObject._name : _name; }
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        /// <summary>
        /// Only the short type name is used, so a GameObject prints as "name (GameObject)", unlike
        /// Unity, which gives the namespaced type name.
        /// </summary>
        public override string ToString () { return name + " (" + GetType ().Name + ")"; }
        public override bool Equals (object o) { return ReferenceEquals (this, o) || (o == null && destroyed); }
        public override int GetHashCode () { return id; }

        static bool Dead (Object o) { return ReferenceEquals (o, null) || o.destroyed; }
        public static bool operator == (Object a, Object b) {
            bool an = Dead (a), bn = Dead (b);
            return an || bn ? an && bn : ReferenceEquals (a, b);
        }
        public static bool operator != (Object a, Object b) { return !(a == b); }
        public static implicit operator bool (Object o) { return !Dead (o); }

        public static T Instantiate<T> (T original) where T : Object {
            return (T)Cloner.Clone (original, null, false, null, null);
        }
        public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Cloner.Clone (original, null, true, position, rotation);
        }
        public static T Instantiate<T> (T original, Transform parent) where T : Object {
            return (T)Cloner.Clone (original, parent, false, null, null);
        }

        public static void Destroy (Object obj, float t = 0) {
            if (obj) Engine.destroyQueue.Add ((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad (Object target) {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object moves its whole root here, unlike Unity, which only warns and does
            // nothing for an object that is not a root.
            if (go) go.transform.root.gameObject.home = SceneManagement.SceneManager.ddol;
        }

        public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof (T)); }
        public static Object FindObjectOfType (Type type) { return Engine.Find (type, false).FirstOrDefault (); }
    }
}
