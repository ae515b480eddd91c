// Replacement for the DOTween asset: tweens, sequences, loops, the easings used, unscaled
// updates, kill and OnComplete; the engine ticks it every frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T pNewValue);

    /// <summary>
    /// Only these eight eases exist here; DOTween's Ease has many more, such as OutBack or
    /// OutBounce.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad }

    public abstract class Tween
    {
        internal object target;
        internal float elapsed;
        internal int loops = 1, loopsDone;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate, isKilled, isComplete, inSequence, isPaused;
        internal TweenCallback onComplete;

        internal abstract float Duration { get; }
        internal abstract void Goto(float time);

        internal void Advance(float dt)
        {
            elapsed += dt;
            while (!isKilled && elapsed >= Duration)
            {
                Goto(Duration);
                loopsDone++;
                if (loops >= 0 && loopsDone >= Math.Max(loops, 1))
                {
                    isComplete = true;
                    DOTween.Remove(this);
                    if (onComplete != null) onComplete();
                    return;
                }
                elapsed -= Duration;
                if (Duration <= 0f) return;
            }
            if (!isKilled) Goto(elapsed);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<float, Action<float>> start;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<float, Action<float>> start) { this.target = target; this.duration = duration; this.start = start; }
        internal override float Duration { get { return duration; } }
        internal override void Goto(float time)
        {
            if (apply == null) apply = start(0f);
            apply(Evaluate(ease, duration <= 0f ? 1f : Mathf.Clamp01(time / duration)));
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> items = new List<Tween>();
        internal Sequence() { ease = Ease.Linear; }
        internal override float Duration { get { return items.Sum(t => t.Duration); } }
        internal override void Goto(float time)
        {
            float offset = 0f;
            foreach (Tween t in items)
            {
                if (time < offset) break;
                t.Goto(Math.Min(time - offset, t.Duration));
                offset += t.Duration;
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }
        internal static void Remove(Tween t) { tweens.Remove(t); }
        internal static void Tick(float dt, float unscaledDt)
        {
            foreach (Tween t in tweens.ToList())
                if (!t.isKilled && !t.inSequence && !t.isPaused) t.Advance(t.isIndependentUpdate ? unscaledDt : dt);
        }
        internal static int KillTarget(object target, bool complete)
        {
            var list = tweens.Where(t => t.target != null && t.target.Equals(target)).ToList();
            foreach (Tween t in list) t.Kill(complete);
            return list.Count;
        }

        /// <summary>
        /// Sequences here support only Append; DOTween's Join, Insert, intervals and callbacks have
        /// no counterpart.
        /// </summary>
        public static Sequence Sequence() { return Add(new Sequence()); }
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, s => t => setter(startValue + (endValue - startValue) * t)));
        }
        /// <summary>
        /// Only empties the list: the tweens are not marked killed, so IsPlaying keeps returning
        /// true for them, whereas after DOTween's KillAll they are no longer active.
        /// </summary>
        public static int KillAll() { int n = tweens.Count; tweens.Clear(); return n; }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t) { t.inSequence = true; DOTween.Remove(t); s.items.Add(t); return s; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// Loops always restart from the beginning; there is no LoopType, so DOTween's Yoyo and
        /// Incremental loops have no counterpart.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return !t.isKilled && !t.isComplete && !t.isPaused; }
        public static void Pause(this Tween t) { t.isPaused = true; }
        public static void Play(this Tween t) { t.isPaused = false; }
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t.isKilled) return;
            if (complete) { t.Goto(t.Duration); if (t.onComplete != null) t.onComplete(); }
            t.isKilled = true;
            DOTween.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Fade(Graphic g, float end, float duration)
        {
            return DOTween.Add(new Tweener(g, duration, _ =>
            {
                float from = g.color.a;
                return t => { Color c = g.color; c.a = from + (end - from) * t; g.color = c; };
            }));
        }
        public static Tweener DOFade(this Image target, float endValue, float duration) { return Fade(target, endValue, duration); }
        public static Tweener DOFade(this Text target, float endValue, float duration) { return Fade(target, endValue, duration); }
        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, _ => { Color from = target.color; return t => target.color = Color.Lerp(from, endValue, t); }));
        }
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, _ => { float from = target.fillAmount; return t => target.fillAmount = from + (endValue - from) * t; }));
        }
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Add(new Tweener(target, duration, _ =>
            {
                float from = target.localPosition.x;
                return t => { Vector3 p = target.localPosition; p.x = from + (endValue - from) * t; if (snapping) p.x = (float)Math.Round(p.x); target.localPosition = p; };
            }));
        }
        public static int DOKill(this Component target, bool complete = false) { return DOTween.KillTarget(target, complete); }
    }
}
