// Stand-in for DOTween: tweens and sequences that run over time in the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only six of DOTween's eases exist in this stub, so code that names any other ease does not
    /// compile against it.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad, InCubic, OutCubic, OutBack }
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal object target;
        internal TweenCallback onComplete;
        internal bool fresh = true, started, completed, killed, inSequence;

        internal virtual void Begin() { }
        internal abstract void Apply(float t);

        internal void Goto(float position)
        {
            if (!started) { started = true; Begin(); }
            var t = duration > 0 ? Mathf.Clamp01(position / duration) : 1;
            Apply(Evaluate(t));
            if (t < 1 || completed) return;
            completed = true;
            onComplete?.Invoke();
        }

        float Evaluate(float t) => ease switch
        {
            Ease.Linear => t,
            Ease.InCubic => t * t * t,
            Ease.OutCubic => 1 - (1 - t) * (1 - t) * (1 - t),
            Ease.OutBack => 1 + 2.70158f * (t - 1) * (t - 1) * (t - 1) + 1.70158f * (t - 1) * (t - 1),
            _ => 1 - (1 - t) * (1 - t),
        };
    }

    public class Tweener<T> : Tween
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        T start;
        bool hasFrom;

        internal Tweener(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            (this.target, this.getter, this.setter, this.end, this.duration, this.lerp) = (target, getter, setter, end, duration, lerp);
            DOTween.tweens.Add(this);
        }

        public Tweener<T> From(T fromValue)
        {
            (start, hasFrom) = (fromValue, true);
            setter(fromValue);
            return this;
        }

        internal override void Begin() { if (!hasFrom) start = getter(); }
        internal override void Apply(float t) => setter(lerp(start, end, t));
    }

    // Plays its tweens one after another; its own ease (Linear unless set) runs over the whole.
    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new();
        internal Sequence() => ease = Ease.Linear;

        public Sequence Append(Tween tween)
        {
            tween.inSequence = true;
            items.Add((duration, tween));
            duration += tween.duration;
            return this;
        }

        internal override void Apply(float t)
        {
            foreach (var (at, tween) in items)
                if (!tween.completed && t * duration >= at)
                    tween.Goto(t >= 1 ? tween.duration : t * duration - at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new();

        static DOTween()
        {
            Engine.Ticked += Update;
            Engine.Cleared += tweens.Clear;
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            tweens.Add(sequence);
            return sequence;
        }

        internal static int Kill(object target)
        {
            var found = tweens.FindAll(t => t.target == target);
            found.ForEach(t => t.killed = true);
            return found.Count;
        }

        // A tween starts on the update after it was made; one whose target is destroyed is dropped.
        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.inSequence || t.target is UnityEngine.Object o && !o)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (t.fresh) t.fresh = false;
                else t.elapsed += Time.deltaTime;
                if (t.elapsed < t.delay) continue;
                t.Goto(t.elapsed - t.delay);
                if (t.completed) tweens.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        public static Tweener<Vector3> DOScale(this Transform t, Vector3 endValue, float duration) =>
            new(t, () => t.localScale, v => t.localScale = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener<Vector3> DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        // Shakes the scale by punch, vibrato times, fading out back to where it started.
        public static Tweener<Vector3> DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            new Tweener<Vector3>(t, () => t.localScale, v => t.localScale = v, punch, duration,
                (from, p, k) => from + p * ((1 - k) * Mathf.Sin(k * vibrato * Mathf.PI))).SetEase(Ease.Linear);

        public static Tweener<Vector2> DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) =>
            new(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, Vector2.LerpUnclamped);

        public static Tweener<Color> DOColor(this SpriteRenderer r, Color endValue, float duration) => Tint(r, () => r.color, c => r.color = c, endValue, duration);
        public static Tweener<Color> DOColor(this Graphic g, Color endValue, float duration) => Tint(g, () => g.color, c => g.color = c, endValue, duration);
        public static Tweener<float> DOFade(this SpriteRenderer r, float endValue, float duration) => Fade(r, () => r.color, c => r.color = c, endValue, duration);
        public static Tweener<float> DOFade(this Graphic g, float endValue, float duration) => Fade(g, () => g.color, c => g.color = c, endValue, duration);
        /// <summary>
        /// The complete argument is ignored here: tweens are only flagged and then dropped on the
        /// next update. DOTween's DOKill(true) first brings them to their end values.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target);

        static Tweener<Color> Tint(object target, Func<Color> get, Action<Color> set, Color endValue, float duration) =>
            new(target, get, set, endValue, duration, Color.LerpUnclamped);

        static Tweener<float> Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration) =>
            new(target, () => get().a, a => { var c = get(); c.a = a; set(c); }, endValue, duration, Mathf.LerpUnclamped);
    }
}
