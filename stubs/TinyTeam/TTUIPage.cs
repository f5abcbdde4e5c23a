// Stand-in for TinyTeam UI (TTUIPage, TTUIRoot): a page stack that loads, shows, hides and remembers pages.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TinyTeam.UI {
    public enum UIType { Normal, PopUp }
    public enum UIMode { HideOther }
    public enum UICollider { None }

    // Holder of the page objects; an ordinary object of the current scene, made on first use.
    public class TTUIRoot : MonoBehaviour {
        static TTUIRoot instance;
        public Transform root { get { return transform; } }

        internal static TTUIRoot Instance { get { return Engine.FindOrMake(ref instance, "UIRoot"); } }
    }

    public class TTUIPage {
        public string name;
        public string uiPath;
        public int id;
        readonly UIType type;
        readonly UIMode mode;
        public GameObject gameObject;
        public Transform transform;

        // Set by the game (UILoader) to hand over a page object for a uiPath.
        public static Func<string, Object> delegateSyncLoadUI;
        // Normal pages shown, oldest first; popups are not kept here.
        public static List<TTUIPage> currentPageNodes = new List<TTUIPage>();
        static readonly Dictionary<Type, TTUIPage> allPages = new Dictionary<Type, TTUIPage>();

        static TTUIPage () {
            Engine.OnReset += () => { allPages.Clear(); currentPageNodes.Clear(); delegateSyncLoadUI = null; };
        }

        public TTUIPage (UIType type, UIMode mode, UICollider collider) {
            this.type = type;
            this.mode = mode;
        }

        public virtual void Awake (GameObject go) { }
        public virtual void Active () { gameObject.SetActive(true); }
        public virtual void Hide () { gameObject.SetActive(false); }

        bool Shown { get { return gameObject != null && gameObject.activeSelf; } }

        void Show () {
            if (gameObject == null) {
                // This stub also tries Resources.Load when the delegate is set but returns null,
                // and it turns a missing prefab into an empty placeholder object. TinyTeam UI uses
                // Resources.Load only when no delegate is set, and it logs an error and returns
                // when nothing loads.
                Object o = delegateSyncLoadUI?.Invoke(uiPath);
                if (o == null) o = Resources.Load<GameObject>(uiPath);
                gameObject = o == null ? new GameObject(uiPath) { placeholder = true } : (GameObject)Object.Instantiate(o);
                gameObject.name = uiPath;
                gameObject.transform.SetParent(TTUIRoot.Instance.root, false);
                transform = gameObject.transform;
                Awake(gameObject);
            }
            Active();
            if (type != UIType.Normal) return;
            currentPageNodes.Remove(this);
            currentPageNodes.Add(this);
            if (mode == UIMode.HideOther)
                foreach (var p in currentPageNodes.ToArray())
                    if (p != this && p.Shown) p.Hide();
        }

        public static void ShowPage<T> () where T : TTUIPage, new() {
            if (!allPages.TryGetValue(typeof(T), out var p)) allPages[typeof(T)] = p = new T();
            p.Show();
        }

        // Hides the top page and shows the one before it again.
        public static void ClosePage () {
            if (currentPageNodes.Count == 0) return;
            var top = currentPageNodes[^1];
            currentPageNodes.Remove(top);
            if (top.Shown) top.Hide();
            if (currentPageNodes.Count > 0) currentPageNodes[^1].Show();
        }

        public static void ClosePage<T> () where T : TTUIPage {
            if (!allPages.TryGetValue(typeof(T), out var p)) return;
            if (currentPageNodes.Count > 0 && currentPageNodes[^1] == p) { ClosePage(); return; }
            currentPageNodes.Remove(p);
            if (p.Shown) p.Hide();
        }

        public static void ClearNodes () { currentPageNodes.Clear(); }
    }
}
