// Stand-in for UnityEngine.Mathf: float math helpers.
using System;

namespace UnityEngine {
    public static class Mathf {
        public const float PI = MathF.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs (float f) { return Math.Abs(f); }
        public static float Sin (float f) { return MathF.Sin(f); }
        public static float Cos (float f) { return MathF.Cos(f); }
        public static int RoundToInt (float f) { return (int)MathF.Round(f); }
        public static float Atan2 (float y, float x) { return MathF.Atan2(y, x); }
        public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01 (float v) { return Clamp(v, 0, 1); }
        public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Repeat (float t, float length) { return Clamp(t - MathF.Floor(t / length) * length, 0, length); }
        public static bool Approximately (float a, float b) {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }
    }
}
