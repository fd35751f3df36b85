// Stand-in for DOTween (DG.Tweening): a small tween engine ticked by EngineHost.AfterUpdate on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins.Options
{
	public struct NoOptions { }
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only these seven eases exist here; DOTween's Ease enum has many more, such as InQuad and
	/// OutElastic.
	/// </summary>
	public enum Ease { Linear, OutQuad, OutCubic, InBack, OutBack, InOutSine, InOutQuart }

	public enum RotateMode { Fast, FastBeyond360 }

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, pos;
		internal int loops = 1, loop;
		internal bool active = true, nested, seqDone;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;

		// Goes to time t of the current loop.
		internal abstract void Goto(float t);
		internal virtual void Rewind() { }
		internal virtual bool Gone => false;

		internal void Advance(float dt)
		{
			if (Gone) { Stop(); return; }
			if (delay > 0) { delay -= dt; if (delay > 0) return; dt = -delay; delay = 0; }
			pos += dt;
			while (active)
			{
				if (pos < duration) { Goto(pos); return; }
				Goto(duration);
				if (!active) return;
				if (duration > 0 && (loops < 0 || ++loop < loops)) { pos -= duration; Rewind(); }
				else { Complete(); return; }
			}
		}

		internal void Complete() { Stop(); if (onComplete != null) onComplete(); }
		internal void Stop() { active = false; DOTween.tweens.Remove(this); }
	}

	public sealed class Tweener : Tween
	{
		readonly Func<Action<float>> _init;
		Action<float> _set;

		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> init)
		{
			this.target = target; this.duration = duration; _init = init;
			DOTween.Add(this);
		}

		internal override bool Gone => !(target is UnityEngine.Object o) || o == null;

		internal override void Goto(float t)
		{
			// The start value is captured on the first step, after any delay.
			if (_set == null) _set = _init();
			_set(DOTween.Evaluate(ease, duration > 0 ? t / duration : 1));
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();

		internal Sequence() { DOTween.Add(this); }

		public Sequence Append(Tween t)
		{
			if (t == null) return this;
			DOTween.tweens.Remove(t);
			t.nested = true;
			_items.Add(new KeyValuePair<float, Tween>(duration + t.delay, t));
			duration += t.delay + t.duration;
			t.delay = 0;
			return this;
		}

		internal override void Goto(float p)
		{
			foreach (var it in _items)
			{
				var t = it.Value;
				if (p < it.Key || t.seqDone) continue;
				if (t.Gone) { Stop(); return; }
				if (p >= it.Key + t.duration) { t.Goto(t.duration); t.seqDone = true; if (t.onComplete != null) t.onComplete(); }
				else t.Goto(p - it.Key);
				if (!active) return;
			}
		}

		internal override void Rewind() { foreach (var it in _items) it.Value.seqDone = false; }
	}

	sealed class TweenWait : CustomYieldInstruction
	{
		readonly Tween _t;
		public TweenWait(Tween t) { _t = t; }
		public override bool keepWaiting => _t != null && _t.active;
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			EngineHost.AfterUpdate += Update;
			EngineHost.OnReset += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
		}

		internal static void Add(Tween t) => tweens.Add(t);

		static void Update()
		{
			foreach (var t in tweens.ToArray()) if (t.active) t.Advance(Time.deltaTime);
		}

		public static Sequence Sequence() => new Sequence();

		/// <summary>
		/// Returns nothing and matches only the tween target by reference; DOTween's Kill takes a
		/// target or an id and returns the number of tweens killed.
		/// </summary>
		public static void Kill(object target, bool complete = false)
		{
			foreach (var t in tweens.ToArray()) if (ReferenceEquals(t.target, target)) t.Kill(complete);
		}

		internal static float Evaluate(Ease e, float k)
		{
			const float s = 1.70158f;
			if (k >= 1) return 1;
			switch (e)
			{
				case Ease.Linear: return k;
				case Ease.OutCubic: k -= 1; return k * k * k + 1;
				case Ease.InBack: return k * k * ((s + 1) * k - s);
				case Ease.OutBack: k -= 1; return k * k * ((s + 1) * k + s) + 1;
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * k) - 1);
				case Ease.InOutQuart: if (k < 0.5f) return 8 * k * k * k * k; k -= 1; return 1 - 8 * k * k * k * k;
				default: return -k * (k - 2); // OutQuad, DOTween's default ease
			}
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		/// <summary>
		/// Each loop restarts from the start value; unlike DOTween's SetLoops, there is no LoopType
		/// argument, so Yoyo and Incremental loops can't be asked for.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		// Tweens play as soon as they are made; Play only returns the tween.
		public static T Play<T>(this T t) where T : Tween => t;

		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active || t.nested) return;
			if (complete && !t.Gone) { t.Goto(t.duration); if (t.active) t.Complete(); }
			else t.Stop();
		}

		public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);
	}

	public static class ShortcutExtensions
	{
		static float L(float a, float b, float k) => k == 1 ? b : a + (b - a) * k;
		static Vector3 L(Vector3 a, Vector3 b, float k) => new Vector3(L(a.x, b.x, k), L(a.y, b.y, k), L(a.z, b.z, k));
		static float Wrap(float d) { d %= 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }
		static Tweener To(UnityEngine.Object target, float d, Func<Action<float>> init) => new Tweener(target, d, init);

		// One axis (x, or y when y is set) of the local position, or of the local scale when scale is set.
		static Tweener Axis(Transform t, float end, float d, bool scale, bool y)
			=> To(t, d, () =>
			{
				var v0 = scale ? t.localScale : t.localPosition;
				float a = y ? v0.y : v0.x;
				return k =>
				{
					var v = scale ? t.localScale : t.localPosition;
					if (y) v.y = L(a, end, k); else v.x = L(a, end, k);
					if (scale) t.localScale = v; else t.localPosition = v;
				};
			});

		public static Tweener DOMove(this Transform t, Vector3 end, float d)
			=> To(t, d, () => { var a = t.position; return k => t.position = L(a, end, k); });
		public static Tweener DOLocalMove(this Transform t, Vector3 end, float d)
			=> To(t, d, () => { var a = t.localPosition; return k => t.localPosition = L(a, end, k); });
		public static Tweener DOLocalMoveX(this Transform t, float end, float d) => Axis(t, end, d, false, false);
		public static Tweener DOLocalMoveY(this Transform t, float end, float d) => Axis(t, end, d, false, true);
		public static Tweener DOScale(this Transform t, Vector3 end, float d)
			=> To(t, d, () => { var a = t.localScale; return k => t.localScale = L(a, end, k); });
		public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
		public static Tweener DOScaleX(this Transform t, float end, float d) => Axis(t, end, d, true, false);
		public static Tweener DOScaleY(this Transform t, float end, float d) => Axis(t, end, d, true, true);

		// Fast takes the shortest way on each axis; FastBeyond360 goes the whole way to the end angles.
		public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast)
			=> To(t, d, () =>
			{
				var a = t.localEulerAngles;
				var e = mode == RotateMode.Fast ? new Vector3(a.x + Wrap(end.x - a.x), a.y + Wrap(end.y - a.y), a.z + Wrap(end.z - a.z)) : end;
				return k => t.localEulerAngles = L(a, e, k);
			});

		public static Tweener DOFade(this Graphic g, float end, float d)
			=> To(g, d, () => { var a = g.color.a; return k => { var c = g.color; c.a = L(a, end, k); g.color = c; }; });
		public static Tweener DOFade(this SpriteRenderer r, float end, float d)
			=> To(r, d, () => { var a = r.color.a; return k => { var c = r.color; c.a = L(a, end, k); r.color = c; }; });
		public static Tweener DOFade(this CanvasGroup g, float end, float d)
			=> To(g, d, () => { var a = g.alpha; return k => g.alpha = L(a, end, k); });

		/// <summary>
		/// Returns nothing here; DOTween's DOKill returns how many tweens it killed.
		/// </summary>
		public static void DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);
	}
}
