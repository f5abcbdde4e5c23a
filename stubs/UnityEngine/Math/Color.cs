// Stand-in for UnityEngine.Color: an RGBA color value.
using System;

namespace UnityEngine {
    public struct Color {
        public float r, g, b, a;

        public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);

        public static Color Lerp (Color x, Color y, float t) {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }

        public override string ToString () { return FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"); }
    }
}
