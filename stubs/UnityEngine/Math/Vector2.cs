// Stand-in for UnityEngine.Vector2: a 2D vector value.
using System;
using Newtonsoft.Json;

namespace UnityEngine {
    [JsonObject(MemberSerialization.Fields)]
    public struct Vector2 {
        public float x, y;

        public Vector2 (float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 up => new Vector2(0, 1);

        public float sqrMagnitude => x * x + y * y;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static float Distance (Vector2 a, Vector2 b) { return (a - b).magnitude; }

        public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator / (Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }

        /// <summary>
        /// Unlike Unity, this stub defines no approximate ==; Equals compares exactly.
        /// </summary>
        public override bool Equals (object o) { return o is Vector2 v && x == v.x && y == v.y; }
        public override int GetHashCode () { return HashCode.Combine(x, y); }
        public override string ToString () { return FormattableString.Invariant($"({x:F1}, {y:F1})"); }
    }
}
