// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        /// <summary>
        /// This stub accepts any string and compares it as given. Unity reports an error for a tag
        /// that is not defined in the project, both on set and in CompareTag.
        /// </summary>
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag (string t) { return go.tag == t; }
        public T GetComponent<T> () { return go.GetComponent<T> (); }
        public T[] GetComponents<T> () { return go.GetComponents<T> (); }
        public T GetComponentInChildren<T> (bool includeInactive = false) { return go.GetComponentInChildren<T> (includeInactive); }
        public T[] GetComponentsInChildren<T> (bool includeInactive = false) { return go.GetComponentsInChildren<T> (includeInactive); }
        public T GetComponentInParent<T> () { return go.GetComponentInParent<T> (); }
    }

    public class Behaviour : Component {
        internal bool on = true;
        public bool enabled {
            get { return on; }
            set {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy) {
                    if (value) Engine.Enable (mb); else Engine.Disable (mb);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, enabledCalled, started;

        public Coroutine StartCoroutine (IEnumerator routine) { return Coroutine.Start (this, routine); }
        public void StopCoroutine (Coroutine routine) { Coroutine.Stop (c => c == routine); }

        public static void print (object message) { Debug.Log (message); }

    }

    public class ScriptableObject : Object { }
}
