// Stand-in for Unity's math types: Rect, a 2D rectangle from (x, y) with width and height.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        [JsonIgnore] public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
        [JsonIgnore] public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
        [JsonIgnore] public Vector2 center
        {
            get => new Vector2(x + width / 2f, y + height / 2f);
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }
        /// <summary>Setting xMin/yMin moves that edge and keeps the opposite edge where it was.</summary>
        [JsonIgnore] public float xMin { get => Math.Min(x, x + width); set { float oldMax = xMax; x = value; width = oldMax - x; } }
        [JsonIgnore] public float yMin { get => Math.Min(y, y + height); set { float oldMax = yMax; y = value; height = oldMax - y; } }
        [JsonIgnore] public float xMax { get => Math.Max(x, x + width); set => width = value - x; }
        [JsonIgnore] public float yMax { get => Math.Max(y, y + height); set => height = value - y; }
        [JsonIgnore] public Vector2 min { get => new Vector2(xMin, yMin); set { xMin = value.x; yMin = value.y; } }

        /// <summary>Min edges inclusive, max edges exclusive.</summary>
        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public static bool operator ==(Rect lhs, Rect rhs)
            => lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        public static bool operator !=(Rect lhs, Rect rhs) => !(lhs == rhs);

        public override bool Equals(object other) => other is Rect r && Equals(r);
        public bool Equals(Rect other) => this == other;
        public override int GetHashCode() => HashCode.Combine(x, y, width, height);

        public override string ToString()
            => "(x:" + MathFormat.F(x, "F2") + ", y:" + MathFormat.F(y, "F2") + ", width:" + MathFormat.F(width, "F2") + ", height:" + MathFormat.F(height, "F2") + ")";
    }
}
