// Stand-in for Unity (UnityEngine): Collider2D and BoxCollider2D (from the transform: bounds and point tests).
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public abstract Bounds bounds { get; }
        public abstract bool OverlapPoint(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(offset), Vector3.zero);
                for (int i = 0; i < 4; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3(offset.x + (i % 2 == 0 ? -0.5f : 0.5f) * size.x, offset.y + (i < 2 ? -0.5f : 0.5f) * size.y)));
                return b;
            }
        }
        // A box with no width or height (by its size or a scale of 0 on it or above it) contains nothing.
        public override bool OverlapPoint(Vector2 point)
        {
            var s = transform.lossyScale;
            if (size.x * s.x == 0 || size.y * s.y == 0) return false;
            var p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)) - (Vector3)offset;
            return Math.Abs(p.x) <= size.x / 2 + 1e-5f && Math.Abs(p.y) <= size.y / 2 + 1e-5f;
        }
    }
}
