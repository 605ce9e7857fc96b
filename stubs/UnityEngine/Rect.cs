// Stands in for Unity's engine (UnityEngine.Rect, Bounds): a 2D rectangle and a 3D box.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size)
            : this(position.x, position.y, size.x, size.y)
        {
        }

        public static Rect zero
        {
            get { return new Rect(0f, 0f, 0f, 0f); }
        }

        public Vector2 position
        {
            get { return new Vector2(x, y); }
            set { x = value.x; y = value.y; }
        }

        public Vector2 size
        {
            get { return new Vector2(width, height); }
            set { width = value.x; height = value.y; }
        }

        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }

        public Vector2 min
        {
            get { return new Vector2(xMin, yMin); }
        }

        public Vector2 max
        {
            get { return new Vector2(xMax, yMax); }
        }

        public float xMin
        {
            get { return Math.Min(x, x + width); }
            set { float old = xMax; x = value; width = old - x; }
        }

        public float yMin
        {
            get { return Math.Min(y, y + height); }
            set { float old = yMax; y = value; height = old - y; }
        }

        public float xMax
        {
            get { return Math.Max(x, x + width); }
            set { width = value - x; }
        }

        public float yMax
        {
            get { return Math.Max(y, y + height); }
            set { height = value - y; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point)
        {
            return Contains(new Vector2(point.x, point.y));
        }

        public bool Overlaps(Rect other)
        {
            return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        }

        public static bool operator !=(Rect a, Rect b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Rect && this == (Rect)other;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }

    [Serializable]
    public struct Bounds
    {
        Vector3 centerValue;
        Vector3 extentsValue;

        public Bounds(Vector3 center, Vector3 size)
        {
            centerValue = center;
            extentsValue = size * 0.5f;
        }

        public Vector3 center
        {
            get { return centerValue; }
            set { centerValue = value; }
        }

        public Vector3 size
        {
            get { return extentsValue * 2f; }
            set { extentsValue = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return extentsValue; }
            set { extentsValue = value; }
        }

        public Vector3 min
        {
            get { return centerValue - extentsValue; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return centerValue + extentsValue; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extentsValue = (max - min) * 0.5f;
            centerValue = min + extentsValue;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        public void Expand(float amount)
        {
            extentsValue += new Vector3(amount, amount, amount) * 0.5f;
        }

        public bool Contains(Vector3 point)
        {
            var lo = min;
            var hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        public bool Intersects(Bounds bounds)
        {
            return min.x <= bounds.max.x && max.x >= bounds.min.x && min.y <= bounds.max.y && max.y >= bounds.min.y && min.z <= bounds.max.z && max.z >= bounds.min.z;
        }

        public override string ToString()
        {
            return "Center: " + centerValue + ", Extents: " + extentsValue;
        }
    }
}
