// Stand-in for Unity (UnityEngine): BoxCollider2D (from the transform) and Physics2D overlap queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public abstract Bounds bounds { get; }
        public abstract bool OverlapPoint(Vector2 point);
        internal bool Queryable => enabled && !destroyed && gameObject.activeInHierarchy;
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
        public override bool OverlapPoint(Vector2 point)
        {
            var p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)) - (Vector3)offset;
            return Math.Abs(p.x) <= size.x / 2 + 1e-5f && Math.Abs(p.y) <= size.y / 2 + 1e-5f;
        }
    }

    public static class Physics2D
    {
        static List<Collider2D> All() => EngineHost.AllObjects(false).SelectMany(g => g.comps.OfType<Collider2D>()).Where(c => c.Queryable).ToList();

        public static Collider2D[] OverlapPointAll(Vector2 point) => All().Where(c => c.OverlapPoint(point)).ToArray();

        // The box is tested by its axis-aligned bounds against each collider's bounds.
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle)
        {
            float a = angle * Mathf.Deg2Rad, c = Math.Abs(MathF.Cos(a)), s = Math.Abs(MathF.Sin(a));
            var box = new Bounds(point, new Vector3(size.x * c + size.y * s, size.x * s + size.y * c, float.MaxValue));
            return All().Where(col => { var b = col.bounds; b.extents = new Vector3(b.extents.x, b.extents.y, 0); b.center = new Vector3(b.center.x, b.center.y, 0); return box.Intersects(b); }).ToArray();
        }
    }
}
