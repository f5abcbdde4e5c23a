// Stand-in for Unity's 2D physics: colliders that send trigger enter on overlap, and bodies moved by velocity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector2 Center {
            get {
                var s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2 (offset.x * s.x, offset.y * s.y);
            }
        }
        internal virtual Vector2 Half { get { return Vector2.zero; } }
        internal virtual float Radius { get { return -1; } }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half {
            get {
                var s = transform.lossyScale;
                return new Vector2 (Mathf.Abs (size.x * s.x), Mathf.Abs (size.y * s.y)) / 2;
            }
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
        internal override float Radius {
            get {
                var s = transform.lossyScale;
                return radius * System.Math.Max (Mathf.Abs (s.x), Mathf.Abs (s.y));
            }
        }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float mass = 1;
        public void AddForce (Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.deltaTime : 1);
        }
    }

    public static class Physics2D {
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)> ();

        // A shape: centre, half size of a box, radius of a circle (-1 for a box).
        static bool Overlap ((Vector2 c, Vector2 h, float r) a, (Vector2 c, Vector2 h, float r) b) {
            if (a.r >= 0 && b.r >= 0) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
            if (a.r >= 0) return Overlap (b, a);
            if (b.r < 0) return Mathf.Abs (a.c.x - b.c.x) <= a.h.x + b.h.x && Mathf.Abs (a.c.y - b.c.y) <= a.h.y + b.h.y;
            var near = new Vector2 (Mathf.Clamp (b.c.x, a.c.x - a.h.x, a.c.x + a.h.x), Mathf.Clamp (b.c.y, a.c.y - a.h.y, a.c.y + a.h.y));
            return (near - b.c).sqrMagnitude <= b.r * b.r;
        }

        static void Tell (Collider2D to, Collider2D other, string message) {
            var targets = new List<GameObject> { to.gameObject };
            var body = to.GetComponentInParent<Rigidbody2D> ();
            if (body != null && body.gameObject != to.gameObject) targets.Add (body.gameObject);
            foreach (var g in targets)
                foreach (var mb in g.comps.OfType<MonoBehaviour> ().ToList ()) if (!mb.destroyed) Engine.Send (mb, message, other);
        }

        internal static void Step () {
            foreach (var body in Engine.comps.OfType<Rigidbody2D> ().ToList ())
                if (!body.destroyed && body.gameObject.activeInHierarchy)
                    body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            var live = Engine.comps.OfType<Collider2D> ().Where (c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList ();
            var shapes = live.Select (c => (c.Center, c.Half, c.Radius)).ToList ();
            var now = new HashSet<(Collider2D, Collider2D)> ();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].gameObject != live[j].gameObject && Overlap (shapes[i], shapes[j])) now.Add ((live[i], live[j]));
            // Every new overlap sends OnTriggerEnter2D here, with isTrigger never read and no
            // Rigidbody2D needed, and no stay, exit or collision messages are ever sent. Unity
            // sends trigger messages only when one collider is a trigger and a Rigidbody2D is
            // involved.
            foreach (var (a, b) in now.Where (p => !touching.Contains (p)).ToList ()) {
                if (!a.destroyed && a.gameObject.activeInHierarchy) Tell (a, b, "OnTriggerEnter2D");
                if (!b.destroyed && b.gameObject.activeInHierarchy) Tell (b, a, "OnTriggerEnter2D");
            }
            touching.Clear ();
            touching.UnionWith (now);
        }
    }
}
