// Stand-in for UnityEngine.Vector3: a 3D vector value.
using System;
using Newtonsoft.Json;

namespace UnityEngine {
    [JsonObject(MemberSerialization.Fields)]
    public struct Vector3 {
        public float x, y, z;

        public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3 (float x, float y) { this.x = x; this.y = y; z = 0; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Cross (Vector3 a, Vector3 b) {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
        public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
        public static Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public static Vector3 MoveTowards (Vector3 a, Vector3 b, float maxDelta) {
            Vector3 d = b - a;
            float m = d.magnitude;
            return m <= maxDelta || m == 0 ? b : a + d / m * maxDelta;
        }

        public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator * (float d, Vector3 a) { return a * d; }
        public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
        public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals (object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
        public override int GetHashCode () { return HashCode.Combine(x, y, z); }
        public override string ToString () { return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})"); }
    }
}
