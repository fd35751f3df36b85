// Stand-in for Unity (UnityEngine): MonoBehaviour, messages found by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
        /// <summary>
        /// Only the Coroutine overload exists here; Unity can also stop a coroutine by its
        /// IEnumerator or by method name.
        /// </summary>
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (var c in EngineHost.coroutines.ToArray()) if (c.owner == this) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.InvokeEntry { owner = this, method = methodName, due = Time.timeD + time });
        /// <summary>
        /// Only the parameterless form exists here; Unity can also cancel the invokes of a single
        /// method by name.
        /// </summary>
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.owner == this);
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // Most-derived parameterless method of that name, any visibility; cached per type.
        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
                foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == 0) { m = x; break; }
            return cache[(type, name)] = m;
        }

        internal static void Call(Component c, string name) => Invoke(c, Find(c.GetType(), name));

        static void Invoke(Component c, MethodInfo m)
        {
            if (m == null || c.destroyed) return;
            try
            {
                var r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb && mb.go.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int readyFrame;
        internal double readyTime;
        internal object waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Stop() { done = true; EngineHost.coroutines.Remove(this); }

        internal bool Ready => !endOfFrame && Time.frameCount >= readyFrame && Time.timeD >= readyTime - 1e-6 &&
            (waitFor == null || (waitFor is Coroutine c ? c.done : ((AsyncOperation)waitFor).isDone));

        internal void Step()
        {
            endOfFrame = false; waitFor = null; readyTime = 0;
            readyFrame = Time.frameCount + 1;
            while (!done)
            {
                if (stack.Count == 0) { Stop(); return; }
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                switch (e.Current)
                {
                    case IEnumerator inner: stack.Push(inner); continue;
                    case Coroutine c: waitFor = c; return;
                    case AsyncOperation a: waitFor = a; return;
                    case WaitForSeconds w: readyTime = Time.timeD + w.seconds; return;
                    case WaitForEndOfFrame _: endOfFrame = true; readyFrame = EngineHost.inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; return;
                    default: return;
                }
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Progress stays 0 until the host finishes the scene load, then jumps to 1; unlike Unity,
        /// there is no completed event or allowSceneActivation.
        /// </summary>
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        internal void Complete() { isDone = true; progress = 1; }
    }
}
