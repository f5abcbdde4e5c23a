// Stand-in for DOTween (DG.Tweening): tweens, sequences and delayed calls run by a hidden runner on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core {
    public delegate T DOGetter<out T> ();
    public delegate void DOSetter<in T> (T value);
}

namespace DG.Tweening {
    public delegate void TweenCallback ();
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// DOTween's Ease has many more curves; only these four exist here.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad, Flash }

    public interface IDOTweenInit { IDOTweenInit SetCapacity (int tweenersCapacity, int sequencesCapacity); }

    public class DOTween : IDOTweenInit {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        static DOTween () { Engine.OnReset += () => tweens.Clear(); }

        public static IDOTweenInit Init () { return new DOTween(); }
        /// <summary>
        /// Both capacities are ignored here, while DOTween uses them to size its tween lists ahead.
        /// </summary>
        public IDOTweenInit SetCapacity (int tweenersCapacity, int sequencesCapacity) { return this; }

        public static Sequence Sequence () { return new Sequence(); }
        public static Tweener To (Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration) {
            return To(null, () => getter(), x => setter(x), endValue, duration);
        }
        internal static Tweener To (object target, Func<float> get, Action<float> set, float end, float duration) {
            return new Tweener(target, duration, t => { float s = get(), e = t.relative ? s + end : end; return p => set(s + (e - s) * p); });
        }
        // By id or target, as DOTween does.
        public static void Play (object targetOrId) { Each(targetOrId, t => t.Resume()); }
        public static void PlayBackwards (object targetOrId) { Each(targetOrId, t => { t.backwards = true; t.playing = t.pos > 0; }); }

        static void Each (object o, Action<Tween> a) {
            foreach (var t in tweens.ToArray()) if (Equals(t.id, o) || Equals(t.target, o)) a(t);
        }

        internal static void Add (Tween t) {
            tweens.Add(t);
            Engine.Runner(ref runner, "[DOTween]");
        }

        class Runner : MonoBehaviour {
            void Update () {
                foreach (var t in tweens.ToArray()) t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    public static class DOVirtual {
        // The callback runs at the end of each loop; scaled time unless ignoreTimeScale (the game's comments count it in scaled time).
        public static Tween DelayedCall (float delay, TweenCallback callback, bool ignoreTimeScale = false) {
            // The default here is scaled time, while DOTween's own DelayedCall defaults
            // ignoreTimeScale to true.
            return new Tweener(null, delay, null) { onStepComplete = callback, unscaled = ignoreTimeScale };
        }
    }

    // Ticked by the runner's Update: a tween waits its delay, then runs duration x loops; nested ones are driven by their sequence.
    public abstract class Tween {
        internal object id, target;
        internal float duration, delay, wait, pos;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, relative, playing = true, backwards, started, complete, killed, autoKill = true, nested;
        internal TweenCallback onUpdate, onComplete, onStepComplete;

        internal Tween (object target, float duration) { this.target = target; this.duration = duration; DOTween.Add(this); }

        internal float Full => duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops;

        internal void Tick (float dt) {
            if (!playing || killed) return;
            if (target is UnityEngine.Object o && o == null) { Stop(false); return; }
            if (!backwards && wait > 0) { wait -= dt; if (wait > 0) return; dt = -wait; wait = 0; }
            Goto(pos + (backwards ? -dt : dt));
        }

        internal virtual void Startup () { started = true; }

        internal void Goto (float t) {
            if (killed) return;
            if (!started) Startup();
            pos = t = Math.Clamp(t, 0, Full);
            int k = 0, max = Math.Max(loops, 1);
            float p = 1;
            if (duration <= 0) k = max - 1;
            else if (t >= Full) k = loops - 1;
            else { k = (int)(t / duration); p = t / duration - k; }
            Apply(loopType == LoopType.Yoyo && k % 2 == 1 ? 1 - p : p, loopType == LoopType.Incremental ? k : 0);
            int c = t >= Full ? max : k;
            Safe(onUpdate);
            for (; done < c; done++) Safe(onStepComplete);
            done = c;
            if (t < Full) complete = false;
            else if (!complete && !backwards) {
                complete = true;
                if (!nested) playing = false;
                Safe(onComplete);
                if (!nested && autoKill) Stop(false);
            }
            if (backwards && t <= 0 && !nested) playing = false;
        }

        internal abstract void Apply (float p, int loop);

        // Safe mode, on by default: an error in a callback is logged as a warning and the tweens go on.
        static void Safe (TweenCallback callback) {
            try { callback?.Invoke(); } catch (Exception e) { Debug.LogWarning("DOTween safe mode: a tween callback failed: " + e.GetBaseException().Message); }
        }

        // Plays forwards; a finished tween that was kept (a DOTweenAnimation's) plays again from the start.
        internal void Resume () {
            if (killed) return;
            if (complete && !backwards) { pos = 0; done = 0; wait = delay; complete = false; }
            backwards = false;
            playing = true;
        }

        internal void Stop (bool toEnd) {
            if (killed) return;
            if (toEnd && !float.IsInfinity(Full)) Goto(Full);
            killed = true;
            DOTween.tweens.Remove(this);
        }
    }

    public class Tweener : Tween {
        readonly Func<Tweener, Action<float>> init;
        Action<float> set;

        internal Tweener (object target, float duration, Func<Tweener, Action<float>> init) : base(target, duration) { this.init = init; }

        // Start values are read when the tween starts, as DOTween does.
        internal override void Startup () { base.Startup(); set = init?.Invoke(this); }
        internal override void Apply (float p, int loop) { set?.Invoke(Eval(ease, p) + loop); }

        // Linear and Flash run evenly; OutQuad (also for Unset, DOTween's default) slows to the end.
        static float Eval (Ease e, float t) { return e == Ease.Linear || e == Ease.Flash ? t : 1 - (1 - t) * (1 - t); }
    }

    public class Sequence : Tween {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();

        internal Sequence () : base(null, 0) { }

        public Sequence Append (Tween t) {
            DOTween.tweens.Remove(t);
            t.nested = true;
            if (t.loops < 0) t.loops = 1;
            items.Add((duration, t));
            duration += t.delay + t.Full;
            return this;
        }

        internal override void Apply (float p, int loop) {
            foreach (var (at, t) in items) {
                float local = p * duration - at - t.delay;
                if ((local >= 0 || t.started) && !(t.complete && local >= t.Full)) t.Goto(local);
            }
        }
    }

    public class TweenParams {
        internal float delay;
        internal Ease ease;
        internal bool relative;
        internal int loops = 1;
        internal LoopType loopType;

        public TweenParams SetDelay (float delay) { this.delay = delay; return this; }
        public TweenParams SetEase (Ease ease) { this.ease = ease; return this; }
        public TweenParams SetRelative (bool isRelative = true) { relative = isRelative; return this; }
        public TweenParams SetLoops (int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
    }

    public static class TweenSettingsExtensions {
        public static T SetLoops<T> (this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetDelay<T> (this T t, float delay) where T : Tween { t.delay = t.wait = delay; return t; }
        public static T SetEase<T> (this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T> (this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetAs<T> (this T t, TweenParams p) where T : Tween {
            t.SetDelay(p.delay).SetLoops(p.loops, p.loopType);
            t.relative = p.relative;
            t.ease = p.ease;
            return t;
        }
        public static T OnComplete<T> (this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T> (this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }

    // Controls; a null tween is ignored.
    public static class TweenExtensions {
        public static void Kill (this Tween t, bool complete = false) { t?.Stop(complete); }
        public static void Pause (this Tween t) { if (t != null) t.playing = false; }
        public static void PlayForward (this Tween t) { t?.Resume(); }
        public static void ForceInit (this Tween t) { if (t != null && !t.killed && !t.started) t.Startup(); }
        // Ends when the tween completes or is killed.
        public static IEnumerator WaitForCompletion (this Tween t) {
            while (t != null && !t.killed && !t.complete) yield return null;
        }
    }
}
