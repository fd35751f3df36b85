// Stand-in for Unity (UnityEngine): GameObject, Component and Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// There is no tag, layer or CompareTag here, unlike Unity's GameObject.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfField = true, registered, isAsset, dontDestroy;
        Transform m_transform;

        public GameObject(string name) : this(name, false) { EngineHost.AddRoot(this); }
        internal GameObject(string name, bool _)
        {
            this.name = name;
            m_transform = new Transform { go = this };
            comps.Add(m_transform);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf { get => activeSelfField; internal set => activeSelfField = value; }
        public bool activeInHierarchy => activeSelfField && (m_transform.parentT == null || m_transform.parentT.gameObject.activeInHierarchy);
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
        internal bool InScene { get { var r = m_transform.root.gameObject; return r.registered && !destroyed; } }
        internal bool Live => activeInHierarchy && InScene;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = Live;
            activeSelfField = value;
            EngineHost.LiveChanged(this, was);
        }

        internal void UpgradeToRect()
        {
            if (m_transform is RectTransform) return;
            var rt = new RectTransform { go = this };
            m_transform.CopyTo(rt);
            rt.parentT = m_transform.parentT;
            if (rt.parentT != null) rt.parentT.children[rt.parentT.children.IndexOf(m_transform)] = rt;
            foreach (var c in m_transform.children) { c.parentT = rt; rt.children.Add(c); }
            m_transform.destroyed = true;
            comps[0] = m_transform = rt;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform)) return m_transform;
            if (t == typeof(RectTransform)) { UpgradeToRect(); return m_transform; }
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (Live) EngineHost.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c) && !c.destroyed) return c; return null; }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)Walk(m_transform, includeInactive).SelectMany(g => g.comps).FirstOrDefault(c => c is T && !c.destroyed);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Walk(m_transform, includeInactive).SelectMany(g => g.comps).Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        static IEnumerable<GameObject> Walk(Transform t, bool inactive)
        {
            if (!inactive && !t.gameObject.activeInHierarchy) yield break;
            yield return t.gameObject;
            foreach (var c in t.children.ToArray()) foreach (var g in Walk(c, inactive)) yield return g;
        }

        public static GameObject Find(string name)
        {
            if (name.StartsWith("/"))
            {
                var parts = name.Substring(1).Split(new[] { '/' }, 2);
                foreach (var r in EngineHost.roots.ToArray())
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            int slash = name.IndexOf('/');
            foreach (var g in EngineHost.AllObjects(false))
            {
                if (slash < 0) { if (g.name == name) return g; continue; }
                if (g.name != name.Substring(0, slash)) continue;
                var t = g.transform.Find(name.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    /// <summary>
    /// Only lookups on the object and downward exist here; Unity's Component also has
    /// GetComponentInParent, tag and SendMessage.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledState;
        internal virtual bool EnabledFlag => true;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        internal override bool EnabledFlag => m_enabled;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (go == null || destroyed) return;
                if (value && go.Live) EngineHost.Wake(this);
                else if (!value && enabledState) { enabledState = false; Messages.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => m_enabled && go != null && go.activeInHierarchy;
    }
}
