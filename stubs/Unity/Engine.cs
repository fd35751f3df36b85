// Stand-in for Unity (UnityEngine): EngineHost (the frame loop hosts drive), Time, scenes and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        public static event Action AfterUpdate;
        public static event Action OnReset;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static Scene activeScene = new Scene("");
        internal static readonly List<AsyncOperation> loadOps = new List<AsyncOperation>();
        internal static string pendingScene;
        internal static bool inEndOfFrame;

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public double due; }

        public static void Reset()
        {
            foreach (var r in roots.ToArray()) DestroyNow(r);
            roots.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear();
            loadOps.Clear(); pendingScene = null; activeScene = new Scene("");
            Time.Reset();
            AudioListener.volume = 1;
            Resources.ClearCache();
            PlayerPrefs.Load();
            OnReset?.Invoke();
        }

        public static void Frame(float dt = 1f / 30)
        {
            Time.BeginFrame(dt);
            var live = new List<Component>();
            foreach (var g in AllObjects(false).ToArray()) foreach (var c in g.comps) if (c.enabledState && !c.destroyed) live.Add(c);
            foreach (var c in live) if (!c.started && c.enabledState && !c.destroyed) { c.started = true; Messages.Call(c, "Start"); }
            // Only Start and Update are sent each frame; Unity also sends FixedUpdate and
            // LateUpdate, which never run here.
            foreach (var c in live) if (c.enabledState) Messages.Call(c, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready) c.Step();
            }
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.due > Time.timeD + 1e-6) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                invokes.Remove(i);
                Messages.Call(i.owner, i.method);
            }
            AfterUpdate?.Invoke();
            inEndOfFrame = true;
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.endOfFrame && Time.frameCount >= c.readyFrame && !c.owner.destroyed) c.Step();
            inEndOfFrame = false;
            var doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var o in doomed) DestroyNow(o);
            if (pendingScene != null)
            {
                var name = pendingScene;
                var ops = loadOps.ToArray();
                pendingScene = null; loadOps.Clear();
                foreach (var r in roots.ToArray()) if (!r.dontDestroy) DestroyNow(r);
                activeScene = new Scene(name);
                if (SceneBuilders.TryGetValue(name, out var build)) build();
                foreach (var op in ops) op.Complete();
            }
        }

        public static void Run(float seconds, float dt = 1f / 30)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < n; i++) Frame(dt);
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds, float dt = 1f / 30)
        {
            for (float t = 0; !done(); t += dt)
            {
                if (t >= maxSeconds - 1e-4) return false;
                Frame(dt);
            }
            return true;
        }

        internal static void AddRoot(GameObject g) { if (!g.registered) { g.registered = true; roots.Add(g); } }
        internal static void RemoveRoot(GameObject g) { if (g.registered) { g.registered = false; roots.Remove(g); } }

        // Scene objects depth first; inactive ones (and their children) only when asked.
        internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                var g = t.gameObject;
                if (g.destroyed || !includeInactive && !g.activeSelf) continue;
                yield return g;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken) { c.awoken = true; Messages.Call(c, "Awake"); }
            if (!c.destroyed && c.EnabledFlag && !c.enabledState && c.go.Live) { c.enabledState = true; Messages.Call(c, "OnEnable"); }
        }

        // After g's activeSelf or parent changed: wakes or disables its tree if it came alive or stopped being so.
        internal static void LiveChanged(GameObject g, bool was)
        {
            bool now = g.Live;
            if (!was && now) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        internal static void Activate(GameObject g)
        {
            if (!g.Live) return;
            foreach (var c in g.comps.ToArray()) { if (!g.Live) return; Wake(c); }
            foreach (var t in g.transform.children.ToArray()) if (t.gameObject.activeSelf) Activate(t.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) Disable(c);
            foreach (var t in g.transform.children.ToArray()) if (t.gameObject.activeSelf) Deactivate(t.gameObject);
        }

        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c.enabledState) { c.enabledState = false; Messages.Call(c, "OnDisable"); }
        }

        static void Kill(Component c)
        {
            Disable(c);
            if (c.awoken && !c.destroyed) Messages.Call(c, "OnDestroy");
            c.destroyed = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject g)
            {
                if (g.Live) Deactivate(g);
                DestroyTree(g);
                var p = g.transform.parentT;
                if (p != null) p.children.Remove(g.transform); else RemoveRoot(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                Kill(c);
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (var t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
            foreach (var c in g.comps.ToArray()) Kill(c);
            invokes.RemoveAll(i => i.owner.go == g);
            g.destroyed = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The unscaled clock is internal here; Unity exposes it as Time.unscaledTime and
        /// Time.unscaledDeltaTime.
        /// </summary>
        internal static double timeD, unscaledD;
        public static float time => (float)timeD;
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        internal static void BeginFrame(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            unscaledD += dt; timeD += deltaTime;
        }
        internal static void Reset() { timeD = unscaledD = 0; deltaTime = 0; timeScale = 1; frameCount = 0; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only the name is kept; Unity's Scene also reports build index, path and load state.
    /// </summary>
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => EngineHost.activeScene;
        // Completes at the end of the next frame (see EngineHost.Frame); a later call before then replaces the scene, and both operations complete.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineHost.loadOps.Add(op);
            EngineHost.pendingScene = sceneName;
            return op;
        }
    }
}
