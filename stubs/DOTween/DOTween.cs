// Stand-in for DOTween (DG.Tweening): tweens that move a value from where it is when they start to
// an end value over a time, with eases and loops; sequences that place tweens and callbacks on one
// timeline; and the shortcut extensions that the game calls. A hidden updater object, made when the
// first tween is, moves them on every frame: on game time, or on real time after SetUpdate(true).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, OutBack, OutBounce, InOutBounce }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independentUpdate, paused, started, completed, killed;
        internal float position;
        internal TweenCallback onStart, onComplete;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Moves the tween to a time on its own timeline, starting it first if it has not started.</summary>
        internal void Goto(float to)
        {
            if (killed || completed) return;
            if (target is UnityEngine.Object o && !o) { killed = true; return; }
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (killed) return;
            }
            position = Math.Min(to, FullDuration);
            Render(position);
            if (position >= FullDuration)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal virtual void KillNow() => killed = true;
        internal abstract void Startup();
        internal abstract void Render(float time);
    }

    /// <summary>A tween of one value: it reads its start when it starts and sets the value on every update.</summary>
    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Startup() => apply = setup();

        internal override void Render(float time)
        {
            if (duration <= 0) { apply(1f); return; }
            int loop = (int)(time / duration);
            float t = time - loop * duration;
            if (time >= FullDuration) { loop = loops - 1; t = duration; }
            float k = t / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) k = 1f - k;
            apply(EaseCurve.Evaluate(ease, k));
        }
    }

    /// <summary>Tweens and callbacks placed at times on one timeline, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        class Entry { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Entry> entries = new List<Entry>();

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Detach(t);
            entries.Add(new Entry { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            entries.Add(new Entry { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Startup() { }

        internal override void Render(float time)
        {
            foreach (var e in entries.OrderBy(e => e.at).ToArray())
            {
                if (killed) return;
                if (time < e.at) continue;
                if (e.tween != null) e.tween.Goto(time - e.at);
                else if (!e.fired) { e.fired = true; e.callback?.Invoke(); }
            }
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (var e in entries) e.tween?.KillNow();
        }
    }

    public static class DOTween
    {
        /// <summary>Scales the time of every tween.</summary>
        public static float timeScale = 1f;

        static readonly List<Tween> active = new List<Tween>();
        static TweenUpdater updater;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (!updater)
            {
                // A new updater means a new scene world (the engine was reset): the old tweens went with it.
                active.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<TweenUpdater>();
            }
            active.Add(t);
            return t;
        }

        internal static void Detach(Tween t) => active.Remove(t);

        internal static IEnumerable<Tween> Active => active;

        internal static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (!t.killed && !t.paused)
                {
                    float dt = (t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale * t.timeScale;
                    t.Goto(t.position + dt);
                }
                if (t.killed || t.completed) active.Remove(t);
            }
        }

        internal static Tweener To(object target, float duration, Func<Action<float>> setup) =>
            Add(new Tweener(target, duration, setup));
    }

    sealed class TweenUpdater : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }

    static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float k)
        {
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    k -= 1f;
                    return k * k * ((s + 1f) * k + s) + 1f;
                case Ease.OutBounce: return OutBounce(k);
                case Ease.InOutBounce: return k < 0.5f ? (1f - OutBounce(1f - 2f * k)) * 0.5f : OutBounce(2f * k - 1f) * 0.5f + 0.5f;
                default: return -k * (k - 2f);
            }
        }

        static float OutBounce(float k)
        {
            const float n = 7.5625f, d = 2.75f;
            if (k < 1f / d) return n * k * k;
            if (k < 2f / d) { k -= 1.5f / d; return n * k * k + 0.75f; }
            if (k < 2.5f / d) { k -= 2.25f / d; return n * k * k + 0.9375f; }
            k -= 2.625f / d;
            return n * k * k + 0.984375f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        /// <summary>Plays the tween this many times (-1: for ever), restarting or going back and forth.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>True: the tween runs on real time, so it moves while the game's time scale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is; a null tween is let be.</summary>
        public static void Kill(this Tween t)
        {
            if (t == null) return;
            t.KillNow();
            DOTween.Detach(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return k => target.localPosition = Snap(Vector3.LerpUnclamped(from, endValue, k), snapping);
            });

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, duration, () =>
            {
                Quaternion from = target.localRotation, to = Quaternion.Euler(endValue);
                return k => target.localRotation = Quaternion.SlerpUnclamped(from, to, k);
            });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Vector3.LerpUnclamped(from, endValue, k);
            });

        /// <summary>Turns the transform until its forward axis points at a world position.</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration) =>
            DOTween.To(target, duration, () =>
            {
                Quaternion from = target.rotation;
                Vector3 dir = towards - target.position;
                Quaternion to = dir.sqrMagnitude > 1e-10f ? Quaternion.LookRotation(dir) : from;
                return k => target.rotation = Quaternion.SlerpUnclamped(from, to, k);
            });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(target, duration, () =>
            {
                float from = target.anchoredPosition.y;
                return k =>
                {
                    float y = Mathf.LerpUnclamped(from, endValue, k);
                    target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? (float)Math.Round(y) : y);
                };
            });

        /// <summary>Pauses every playing tween of this target; returns how many it paused.</summary>
        public static int DOPause(this Component target)
        {
            int n = 0;
            foreach (var t in DOTween.Active)
                if (ReferenceEquals(t.target, target) && !t.paused && !t.killed) { t.paused = true; n++; }
            return n;
        }
    }
}
