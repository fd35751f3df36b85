// Stand-in for Unity (UnityEngine): Transform and RectTransform (local values stored, world values composed from parents).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one, le;

        internal virtual void CopyTo(Transform t) { t.lp = lp; t.ls = ls; t.le = le; }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        // Only the z angle turns an object (the game rotates in the screen plane only).
        public Vector3 localEulerAngles { get => le; set => le = value; }
        internal float WorldAngle => parentT == null ? le.z : parentT.WorldAngle + le.z;
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        /// <summary>
        /// Each axis is multiplied through the parents, and rotation is ignored. Unity's lossyScale
        /// also folds in rotation, so the two differ under a turned parent whose scale is uneven.
        /// </summary>
        internal Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        internal Vector3 TransformPoint(Vector3 p)
        {
            var v = lp + Turn(Vector3.Scale(ls, p), le.z);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Turn((parentT == null ? p : parentT.InverseTransformPoint(p)) - lp, -le.z);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        static Vector3 Turn(Vector3 v, float degrees)
        {
            float a = degrees * Mathf.Deg2Rad, c = MathF.Cos(a), s = MathF.Sin(a);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        internal Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                if (part == "") continue;
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) ? parentT == null : p == parentT) return;
            var g = gameObject;
            bool was = g.Live;
            Vector3 wp = position, ws = lossyScale; float wa = WorldAngle;
            if (parentT != null) parentT.children.Remove(this);
            else EngineHost.RemoveRoot(g);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!g.isAsset) EngineHost.AddRoot(g);
            if (worldPositionStays)
            {
                position = wp; le.z = wa - (p == null ? 0 : p.WorldAngle);
                var ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            EngineHost.LiveChanged(g, was);
        }

        public void SetAsLastSibling()
        {
            // Root objects keep their place here. Unity instead moves a root object to the end of
            // its scene's root order.
            if (parentT == null) return;
            parentT.children.Remove(this); parentT.children.Add(this);
        }
    }

    // Anchors are not laid out; a RectTransform keeps its pivot.
    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            if (t is RectTransform r) r.pivot = pivot;
        }
    }
}
