// Stand-in for DOTween (DG.Tweening), so that the game runs headless on .NET: a small tween engine with only the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
	public delegate void TweenCallback();
	public delegate T DOGetter<T>();
	public delegate void DOSetter<T>(T value);
	public enum Ease { Linear, OutSine, OutQuad, OutElastic }
	public enum LoopType { Restart, Yoyo }

	public abstract class Tween {
		internal object target;
		internal float delay, time;
		internal int loops = 1, doneLoops;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool killed, paused, started, completed, nested;
		internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

		internal abstract float Duration { get; }
		internal virtual void Startup() { }
		internal abstract void Render(float pos);
		internal virtual void Rewind() { }

		public bool IsActive() => !killed && !completed;

		public void Kill(bool complete = false) {
			if (killed || completed) return;
			if (complete && loops >= 0) Goto(float.MaxValue);
			killed = true;
		}

		// Moves the tween to time t (its delay included) and fires its callbacks on the way.
		internal void Goto(float t) {
			if (killed || completed) return;
			if (target is UnityEngine.Object o && o == null) { killed = true; return; }
			time = t;
			if (t < delay - 1e-4f) return;
			if (!started) {
				started = true;
				Startup();
				onStart?.Invoke();
				if (killed) return;
			}
			float d = Duration, local = Math.Max(0, t - delay);
			bool done = false;
			while (true) {
				if (d <= 0) { Render(0); done = true; break; }
				float end = (doneLoops + 1) * d;
				if (local < end - 1e-4f) { Render(Flip(Math.Max(0, local - doneLoops * d), d)); break; }
				Render(Flip(d, d));
				if (killed) return;
				doneLoops++;
				if (loops >= 0 && doneLoops >= loops) { done = true; break; }
				onStepComplete?.Invoke();
				if (killed) return;
				Rewind();
			}
			if (killed) return;
			onUpdate?.Invoke();
			if (done && !killed) {
				completed = true;
				onStepComplete?.Invoke();
				onComplete?.Invoke();
			}
		}

		float Flip(float pos, float d) => loopType == LoopType.Yoyo && doneLoops % 2 == 1 ? d - pos : pos;

		internal void ResetLoop() {
			time = 0;
			doneLoops = 0;
			completed = false;
			Rewind();
		}

		internal static float Evaluate(Ease ease, float f) {
			if (f <= 0) return 0;
			if (f >= 1) return 1;
			switch (ease) {
			case Ease.Linear: return f;
			case Ease.OutSine: return (float)Math.Sin(f * Math.PI / 2);
			case Ease.OutElastic: return (float)(Math.Pow(2, -10 * f) * Math.Sin((f * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
			default: return f * (2 - f);
			}
		}
	}

	public class Tweener : Tween {
		internal float duration;
		internal Action startup;
		internal Action<float> apply;
		internal override float Duration => duration;
		internal override void Startup() => startup?.Invoke();
		internal override void Render(float pos) => apply(Evaluate(ease, duration > 0 ? pos / duration : 1));
	}

	public class Sequence : Tween {
		class Item { public float at, length; public Tween tween; public TweenCallback call; public bool fired; }
		readonly List<Item> items = new List<Item>();

		internal Sequence() { ease = Ease.Linear; }

		internal override float Duration {
			get {
				float d = 0;
				foreach (var it in items) d = Math.Max(d, it.at + it.length);
				return d;
			}
		}

		internal override void Render(float pos) {
			float d = Duration;
			float q = d > 0 ? Evaluate(ease, pos / d) * d : 0;
			for (int i = 0; i < items.Count; i++) {
				if (killed) return;
				var it = items[i];
				if (q < it.at - 1e-5f) continue;
				if (it.call != null) {
					if (!it.fired) { it.fired = true; it.call(); }
				} else {
					it.tween.Goto(q - it.at);
				}
			}
		}

		internal override void Rewind() {
			foreach (var it in items) {
				it.fired = false;
				it.tween?.ResetLoop();
			}
		}

		void Add(Item item) {
			int i = items.Count;
			while (i > 0 && items[i - 1].at > item.at) i--;
			items.Insert(i, item);
		}

		public Sequence Append(Tween t) {
			if (killed || t == null || t.killed) return this;
			DOTween.active.Remove(t);
			t.nested = true;
			Add(new Item { at = Duration, tween = t, length = t.delay + t.Duration * Math.Max(1, t.loops) });
			return this;
		}

		public Sequence AppendCallback(TweenCallback call) {
			if (!killed) Add(new Item { at = Duration, call = call });
			return this;
		}

		public Sequence InsertCallback(float at, TweenCallback call) {
			if (!killed) Add(new Item { at = at, call = call });
			return this;
		}
	}

	// Drives every tween once a frame, from the hidden "[DOTween]" object.
	internal sealed class DOTweenComponent : MonoBehaviour {
		void Update() => DOTween.Tick(Time.deltaTime);
	}

	public static class DOTween {
		internal static readonly List<Tween> active = new List<Tween>();
		static DOTweenComponent driver;

		internal static T Add<T>(T t) where T : Tween {
			if (driver == null) {
				// The old driver was destroyed (or never made): the tweens it drove are gone with it.
				active.Clear();
				// DOTween keeps its driver across scene loads with DontDestroyOnLoad. This stub
				// does not, so the driver lasts only as long as the object made here.
				driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
			}
			active.Add(t);
			return t;
		}

		internal static void Tick(float dt) {
			foreach (var t in active.ToArray()) {
				if (!t.killed && !t.paused && !t.nested) t.Goto(t.time + dt);
			}
			active.RemoveAll(t => t.killed || t.completed || t.nested);
		}

		internal static void KillTarget(object target, bool complete) {
			foreach (var t in active.ToArray()) {
				if (ReferenceEquals(t.target, target)) t.Kill(complete);
			}
		}

		public static Sequence Sequence() => Add(new Sequence());

		public static void KillAll(bool complete = false) {
			foreach (var t in active.ToArray()) t.Kill(complete);
			active.Clear();
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
			Make(null, duration, getter, setter, (s, e) => (int)Math.Round(s + (endValue - s) * (double)e));

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
			Float(null, duration, getter, setter, endValue);

		// A tweener that reads its start value when it starts and sets at(start, eased progress) each step.
		internal static Tweener Make<T>(object target, float duration, DOGetter<T> get, DOSetter<T> set, Func<T, float, T> at, bool register = true) {
			T start = default;
			var tw = new Tweener { target = target, duration = duration };
			tw.startup = () => start = get();
			tw.apply = e => set(at(start, e));
			return register ? Add(tw) : tw;
		}

		internal static Tweener Float(object target, float duration, DOGetter<float> get, DOSetter<float> set, float end) =>
			Make(target, duration, get, set, (s, e) => e == 1 ? end : s + (end - s) * e);

		internal static Tweener Vector(object target, float duration, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end) =>
			Make(target, duration, get, set, (s, e) => e == 1 ? end : s + (end - s) * e);
	}

	public static class TweenSettingsExtensions {
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}
		/// <summary>
		/// isIndependentUpdate is ignored in this stub, and every tween moves by Time.deltaTime.
		/// DOTween, given true, moves the tween by unscaled time, so a change of timeScale does not
		/// slow it.
		/// </summary>
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t;
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T Pause<T>(this T t) where T : Tween { t.paused = true; return t; }
		public static T Play<T>(this T t) where T : Tween { t.paused = false; return t; }
	}

	public static class ShortcutExtensions {
		public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
			DOTween.Vector(t, duration, () => t.position, v => t.position = v, end);

		public static Tweener DOMoveY(this Transform t, float end, float duration) =>
			DOTween.Float(t, duration, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, end);

		public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
			DOTween.Make(t, duration, () => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v),
				(s, e) => e == 1 ? end : s + new Vector3(Wrap(end.x - s.x), Wrap(end.y - s.y), Wrap(end.z - s.z)) * e);

		// The shortest way round, as an angle in -180..180.
		static float Wrap(float a) => ((a % 360) + 540) % 360 - 180;

		public static Tweener DOScale(this Transform t, float end, float duration) =>
			DOTween.Vector(t, duration, () => t.localScale, v => t.localScale = v, new Vector3(end, end, end));

		public static Tweener DOScaleX(this Transform t, float end, float duration) =>
			DOTween.Float(t, duration, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, end);

		public static Tweener DOScaleY(this Transform t, float end, float duration) =>
			DOTween.Float(t, duration, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, end);

		public static Tweener DOScaleZ(this Transform t, float end, float duration) =>
			DOTween.Float(t, duration, () => t.localScale.z, z => { var s = t.localScale; s.z = z; t.localScale = s; }, end);

		// x and z go straight to the end; y adds `jumps` arcs of height `power` to the straight line.
		public static Sequence DOJump(this Transform t, Vector3 end, float power, int jumps, float duration) {
			var jump = DOTween.Make(t, duration, () => t.position, v => t.position = v, (s, f) => {
				if (f == 1) return end;
				float g = f * jumps - (float)Math.Floor(f * jumps);
				Vector3 p = s + (end - s) * f;
				p.y += 4 * power * g * (1 - g);
				return p;
			}, false).SetEase(Ease.Linear);
			var seq = DOTween.Sequence();
			seq.target = t;
			return seq.Append(jump);
		}

		// An offset that swings `vibrato` times in changing directions, fading out to zero at the end.
		static Vector3 Shake(float f, float strength, int vibrato) {
			if (f >= 1) return Vector3.zero;
			float x = f * vibrato;
			int k = (int)x;
			float a = k * 2.4f, amp = strength * (1 - f) * (float)Math.Sin(Math.PI * (x - k));
			return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), (float)Math.Cos(a * 1.7f)) * amp;
		}

		// randomness and snapping are taken and not used: the shake is a fixed pattern, so runs repeat.
		public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false) =>
			DOTween.Make(t, duration, () => t.localScale, v => t.localScale = v, (s, f) => s + Shake(f, strength, vibrato)).SetEase(Ease.Linear);

		/// <summary>
		/// As with DOShakeScale, the shake is a fixed pattern with vibrato 10. DOTween shakes in
		/// random directions and also takes vibrato and randomness arguments.
		/// </summary>
		public static Tweener DOShakeRotation(this Camera c, float duration, float strength = 90) =>
			DOTween.Make(c, duration, () => c.transform.rotation.eulerAngles, v => c.transform.rotation = Quaternion.Euler(v),
				(s, f) => s + Shake(f, strength, 10)).SetEase(Ease.Linear);

		public static Tweener DOOrthoSize(this Camera c, float end, float duration) =>
			DOTween.Float(c, duration, () => c.orthographicSize, v => c.orthographicSize = v, end);

		public static Tweener DOFade(this Material m, float end, float duration) =>
			DOTween.Float(m, duration, () => m.color.a, a => { var c = m.color; c.a = a; m.color = c; }, end);

		public static Tweener DOFade(this Graphic g, float end, float duration) =>
			DOTween.Float(g, duration, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end);

		public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
			DOTween.Float(g, duration, () => g.alpha, a => g.alpha = a, end);

		public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration) =>
			DOTween.Float(t, duration, () => t.anchoredPosition.x, x => { var p = t.anchoredPosition; p.x = x; t.anchoredPosition = p; }, end);

		// Kills the target's own tweens; tweens nested in a sequence belong to the sequence and stay.
		public static void DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);

		public static void DOKill(this Material target, bool complete = false) => DOTween.KillTarget(target, complete);
	}
}
