using UnityEngine;

namespace ZenveZa
{
    /// <summary>
    /// Scene singleton: the last awakened instance, else one found in the scene, else a new object.
    /// </summary>
    public class SgkSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }
}
