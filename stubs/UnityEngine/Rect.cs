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

        void SetMinMax(Vector3 min, Vector3 max)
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

        public override string ToString()
        {
            return "Center: " + centerValue + ", Extents: " + extentsValue;
        }
    }
}
