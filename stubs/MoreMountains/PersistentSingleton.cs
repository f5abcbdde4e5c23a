// Stand-in for MoreMountains.Tools.PersistentSingleton: a singleton kept across scene loads; later copies destroy themselves.
using UnityEngine;

namespace MoreMountains.Tools {
    public class PersistentSingleton<T> : MonoBehaviour where T : Component {
        protected static T _instance;

        static PersistentSingleton () { Engine.OnReset += () => _instance = null; }

        public static T Instance {
            get { return Engine.FindOrMake(ref _instance); }
        }

        protected virtual void Awake () {
            if (_instance == null || _instance == this) {
                _instance = this as T;
                DontDestroyOnLoad(transform.gameObject);
            } else {
                Destroy(gameObject);
            }
        }
    }
}
