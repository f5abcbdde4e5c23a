// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists, with the
// listeners wired in the Inspector (scene data: a method of a script on the target, an optional argument).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Events {
    public delegate void UnityAction ();
    public delegate void UnityAction<T0> (T0 arg0);

    [Serializable]
    public class UnityEvent {
        [NonSerialized] readonly List<UnityAction> calls = new List<UnityAction> ();
        // The Inspector's wiring, run before the listeners added in code.
        public List<PersistentCall> m_Calls = new List<PersistentCall> ();
        public void AddListener (UnityAction call) { calls.Add (call); }
        public void RemoveAllListeners () { calls.Clear (); }
        public void Invoke () {
            foreach (var p in m_Calls.ToArray ()) p.Run ();
            foreach (var c in calls.ToArray ()) c ();
        }
    }

    // A public method of a component on target, called with arg or objectArg (none when both are null).
    [Serializable]
    public class PersistentCall {
        public GameObject target;
        public string method, arg;
        public Object objectArg;

        internal void Run () {
            bool none = arg == null && objectArg == null;
            foreach (var c in target.GetComponents<Component> ()) {
                var m = Array.Find (c.GetType ().GetMethods (), x => x.Name == method && x.GetParameters ().Length == (none ? 0 : 1));
                if (m == null) continue;
                m.Invoke (c, none ? null : new[] { objectArg ?? Convert.ChangeType (arg, m.GetParameters ()[0].ParameterType, CultureInfo.InvariantCulture) });
                return;
            }
            Debug.LogWarning ("no method " + method + " on " + target.name);
        }
    }

    [Serializable]
    public class UnityEvent<T0> {
        [NonSerialized] readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>> ();
        public void AddListener (UnityAction<T0> call) { calls.Add (call); }
        public void Invoke (T0 arg0) { foreach (var c in calls.ToArray ()) c (arg0); }
    }
}
