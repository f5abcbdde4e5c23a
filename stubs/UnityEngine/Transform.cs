// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy and local/world placement.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform parentT;
        internal readonly List<Transform> kids = new List<Transform> ();

        static Quaternion Inv (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }
        static Vector3 Mul (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
        static float Div (float a, float b) { return b == 0 ? 0 : a / b; }
        static Vector3 Div (Vector3 a, Vector3 b) { return new Vector3 (Div (a.x, b.x), Div (a.y, b.y), Div (a.z, b.z)); }

        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        internal Vector3 lossyScale { get { return parentT == null ? ls : Mul (parentT.lossyScale, ls); } }
        public Vector3 position {
            get { return parentT == null ? lp : parentT.TransformPoint (lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint (value); }
        }
        public Quaternion rotation {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Inv (parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint (Vector3 p) { return position + rotation * Mul (lossyScale, p); }
        public Vector3 InverseTransformPoint (Vector3 p) { return Div (Inv (rotation) * (p - position), lossyScale); }
        public void Translate (Vector3 v, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? rotation * v : v; }
        public void Rotate (Vector3 euler, Space relativeTo = Space.Self) {
            if (relativeTo == Space.Self) lr = lr * Quaternion.Euler (euler);
            else rotation = Quaternion.Euler (euler) * rotation;
        }
        public void Rotate (float x, float y, float z) { Rotate (new Vector3 (x, y, z)); }

        public Transform parent { get { return parentT; } set { SetParent (value); } }
        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return kids.Count; } }
        public Transform GetChild (int index) { return kids[index]; }
        public IEnumerator GetEnumerator () { return kids.ToList ().GetEnumerator (); }

        public void SetParent (Transform p) { SetParent (p, true); }
        public void SetParent (Transform p, bool worldPositionStays) {
            if (p == parentT) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            var home = go.Home;
            parentT?.kids.Remove (this);
            parentT = p;
            if (p != null) p.kids.Add (this); else go.home = home;
            if (worldPositionStays) {
                position = wp;
                rotation = wr;
                ls = p == null ? ws : Div (ws, p.lossyScale);
            }
            Engine.Changed (go, was);
        }

        /// <summary>
        /// Unity's Transform.Find returns null for a missing child, and so does this stub, except
        /// under a placeholder object: there it creates each missing step as a new placeholder
        /// child and carries on.
        /// </summary>
        public Transform Find (string path) {
            var t = this;
            foreach (var part in path.Split ('/')) {
                var next = t.kids.FirstOrDefault (k => k.name == part);
                if (next == null && t.go.placeholder) {
                    var g = new GameObject (part) { placeholder = true };
                    g.tr.SetParent (t, false);
                    next = g.tr;
                }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    /// <summary>
    /// In this stub, anchoredPosition is just the local x and y, and offsetMax is a plain field; in
    /// Unity both are worked out from anchors, pivot and size.
    /// </summary>
    public sealed class RectTransform : Transform {
        public Vector2 offsetMax;
        public Vector2 anchoredPosition {
            get { return new Vector2 (lp.x, lp.y); }
            set { lp = new Vector3 (value.x, value.y, lp.z); }
        }
    }
}
