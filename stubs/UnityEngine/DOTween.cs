// Stand-in for DOTween (DG.Tweening): linear tweens on game time, advanced once a frame by the
// engine loop; a tween whose target object is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1, createdFrame;
        internal LoopType loopType;
        internal double elapsed;
        internal bool started, killed;
        internal TweenCallback onComplete;
        internal abstract void Begin();
        internal abstract void Apply(float t);
    }

    public abstract class Tweener : Tween { }

    internal sealed class Tweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T to;
        private T from;

        internal Tweener(DOGetter<T> getter, DOSetter<T> setter, T to, Func<T, T, float, T> lerp)
        {
            this.getter = getter; this.setter = setter; this.to = to; this.lerp = lerp;
        }
        internal override void Begin() => from = getter();
        internal override void Apply(float t) => setter(lerp(from, to, t));
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Every tween here moves linearly from start to end value, unlike DOTween, which applies
        /// its default ease, OutQuad, unless SetEase picks another.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        internal static Tweener Add<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var tw = new Tweener<T>(getter, setter, endValue, lerp) { target = target, duration = duration, createdFrame = EngineLoop.frame };
            tweens.Add(tw);
            return tw;
        }

        /// <summary>Called by the loop once a frame; tweens start on the frame after they are made.</summary>
        internal static void Advance(double dt)
        {
            foreach (var tw in tweens.ToArray())
            {
                if (tw.killed || tw.createdFrame >= EngineLoop.frame) continue;
                if (tw.target is UnityEngine.Object o && !o) { tw.killed = true; continue; }
                tw.elapsed += dt;
                try
                {
                    if (!tw.started) { tw.started = true; tw.Begin(); }
                    double pos = tw.duration > 0 ? tw.elapsed / tw.duration : double.MaxValue;
                    int loop = (int)Math.Min(Math.Floor(pos + 1e-6), int.MaxValue);
                    if (tw.loops >= 0 && loop >= Math.Max(tw.loops, 1))
                    {
                        bool back = tw.loopType == LoopType.Yoyo && tw.loops % 2 == 0;
                        tw.Apply(back ? 0f : 1f);
                        tw.killed = true;
                        tw.onComplete?.Invoke();
                        continue;
                    }
                    float frac = (float)Math.Max(0, pos - loop);
                    tw.Apply(tw.loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - frac : frac);
                }
                catch (Exception e)
                {
                    tw.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static float Lerp(float a, float b, float t) => a + (b - a) * t;
        private static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.Add(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration, Lerp);
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => DOTween.Add(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        /// <summary>
        /// The snapping argument is ignored here, whereas DOTween rounds each position component to
        /// a whole number when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
    }
}
