// Stand-in for Unity's math types: Color (float RGBA).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);

        /// <summary>t is clamped to [0, 1].</summary>
        public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color a, Color b, float t)
            => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        public override bool Equals(object other) => other is Color c && Equals(c);
        /// <summary>
        /// Compares each component with ==, so a NaN component makes a colour unequal even to
        /// itself, unlike Unity's Color.Equals, which compares components with float.Equals and so
        /// treats two NaNs as equal.
        /// </summary>
        public bool Equals(Color other) => r == other.r && g == other.g && b == other.b && a == other.a;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);

        public override string ToString() => ToString("F3");
        public string ToString(string format)
            => "RGBA(" + MathFormat.F(r, format) + ", " + MathFormat.F(g, format) + ", " + MathFormat.F(b, format) + ", " + MathFormat.F(a, format) + ")";
    }
}
