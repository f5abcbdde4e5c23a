// Stand-in for MoreMountains.Tools.Singleton: one live component of T, found or made on demand.
using UnityEngine;

namespace MoreMountains.Tools {
    public class Singleton<T> : MonoBehaviour where T : Component {
        protected static T _instance;

        static Singleton () { Engine.OnReset += () => _instance = null; }

        public static T Instance {
            get { return Engine.FindOrMake(ref _instance); }
        }

        protected virtual void Awake () { _instance = this as T; }
    }
}
