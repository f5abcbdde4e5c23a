// Stand-in for UnityEngine.Quaternion: a rotation value (x, y, z, w).
using System;
using Newtonsoft.Json;

namespace UnityEngine {
    [JsonObject(MemberSerialization.Fields)]
    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis (float angle, Vector3 axis) {
            Vector3 n = axis.normalized;
            float h = angle * Mathf.Deg2Rad / 2, s = MathF.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(h));
        }

        // Unity order: z, then x, then y.
        public static Quaternion Euler (float x, float y, float z) {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }
        public static Quaternion Euler (Vector3 e) { return Euler(e.x, e.y, e.z); }

        public Vector3 eulerAngles {
            get {
                float sx = Mathf.Clamp(2 * (w * x - y * z), -1, 1), ex, ey, ez;
                ex = MathF.Asin(sx);
                if (MathF.Abs(sx) > 0.9999f) {
                    ey = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
                    ez = 0;
                } else {
                    ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                    ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                }
                return new Vector3(Deg(ex), Deg(ey), Deg(ez));
            }
        }
        static float Deg (float r) { return Mathf.Repeat(r * Mathf.Rad2Deg, 360); }

        public static Quaternion LookRotation (Vector3 forward) {
            Vector3 f = forward.normalized;
            // A zero forward gives identity silently here, while Unity also logs that the look
            // rotation viewing vector is zero.
            if (f.sqrMagnitude == 0) return identity;
            Vector3 r = Vector3.Cross(Vector3.up, f);
            r = r.sqrMagnitude < 1e-10f ? Vector3.right : r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            // rotation matrix with columns r, u, f to quaternion
            float t = r.x + u.y + f.z;
            if (t > 0) {
                float s = MathF.Sqrt(t + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            if (r.x > u.y && r.x > f.z) {
                float s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z) {
                float s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float q = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / q, (f.y + u.z) / q, q / 4, (r.y - u.x) / q);
        }

        public static float Dot (Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Quaternion Lerp (Quaternion a, Quaternion b, float t) {
            t = Mathf.Clamp01(t);
            float s = Dot(a, b) < 0 ? -t : t, k = 1 - t;
            return Norm(new Quaternion(a.x * k + b.x * s, a.y * k + b.y * s, a.z * k + b.z * s, a.w * k + b.w * s));
        }

        public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
            t = Mathf.Clamp01(t);
            float d = Dot(a, b), sign = 1;
            if (d < 0) { d = -d; sign = -1; }
            if (d > 0.9995f) return Lerp(a, b, t);
            float th = MathF.Acos(d), sn = MathF.Sin(th);
            float ka = MathF.Sin((1 - t) * th) / sn, kb = sign * MathF.Sin(t * th) / sn;
            return new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb);
        }

        static Quaternion Norm (Quaternion q) {
            float m = MathF.Sqrt(Dot(q, q));
            return m < 1e-8f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public static Quaternion operator * (Quaternion a, Quaternion b) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator * (Quaternion q, Vector3 v) {
            Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        public override string ToString () { return FormattableString.Invariant($"({x:F5}, {y:F5}, {z:F5}, {w:F5})"); }
    }
}
