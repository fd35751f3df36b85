// Stand-in for Unity (UnityEngine): Transform and RectTransform (local values stored, world values composed from parents).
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
        public Vector3 localEulerAngles { get => le; set => le = value; }
        public Quaternion localRotation { get => Quaternion.Euler(le); set => le = value.eulerAngles; }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => parentT == null ? le : rotation.eulerAngles; set { if (parentT == null) le = value; else rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get => parentT == null ? lp : parentT.TransformPoint(lp);
            set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lp + localRotation * Vector3.Scale(ls, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = (parentT == null ? p : parentT.InverseTransformPoint(p)) - lp;
            v = Quaternion.Inverse(localRotation) * v;
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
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
            Vector3 wp = position, ws = lossyScale; var wr = rotation;
            if (parentT != null) parentT.children.Remove(this);
            else EngineHost.RemoveRoot(g);
            parentT = p;
            if (p != null) p.children.Add(this);
            else if (!g.isAsset) EngineHost.AddRoot(g);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool now = g.Live;
            if (!was && now) EngineHost.Activate(g);
            else if (was && !now) EngineHost.Deactivate(g);
        }

        public void SetAsLastSibling()
        {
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
