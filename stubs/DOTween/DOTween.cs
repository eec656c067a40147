// Stand-in for DOTween (Demigiant): the DOTween entry points, the tween list stepped each frame and the ease curves.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => new ValueTweener<Vector2>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => new ValueTweener<Color>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        /// <summary>Kills the running top-level tweens of the target; returns how many.</summary>
        public static int Kill(object target, bool complete = false)
            => KillWhere(t => target != null && ReferenceEquals(t.m_target, target), complete);

        /// <summary>
        /// Only tweens whose target is this same object match, by reference; DOTween's Kill takes a
        /// target or an id and also matches tweens by id.
        /// </summary>
        private static int KillWhere(Func<Tween, bool> match, bool complete)
        {
            var hits = TweenManager.Running().Where(match).ToList();
            foreach (var t in hits) t.Kill(complete);
            return hits.Count;
        }
    }

    /// <summary>Holds the top-level tweens and steps them from a hidden object's Update; a tween may be made or killed on any thread.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> s_tweens = new List<Tween>();
        private static GameObject s_runner;

        internal static void Add(Tween t)
        {
            lock (s_tweens) s_tweens.Add(t);
            if (s_runner != null) return;
            s_runner = new GameObject("[DOTween]");
            s_runner.AddComponent<DOTweenComponent>();
            UnityEngine.Object.DontDestroyOnLoad(s_runner);
        }

        internal static void Remove(Tween t)
        {
            lock (s_tweens) s_tweens.Remove(t);
        }

        internal static IEnumerable<Tween> Running()
        {
            lock (s_tweens) return s_tweens.Where(t => t.IsActive() && t.m_sequence == null).ToList();
        }

        internal static void Update(float deltaTime)
        {
            foreach (var t in Running())
            {
                if (t.IsActive() && t.m_sequence == null) t.Step(deltaTime);
            }
        }
    }

    /// <summary>The object whose Update, called by the player loop each frame, advances the tweens.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Tweens advance only here, in Update, with scaled frame time; DOTween can also step
        /// tweens in LateUpdate, in FixedUpdate or manually, and on unscaled time, depending on
        /// each tween's update type.
        /// </summary>
        private void Update() => TweenManager.Update(Time.deltaTime);
    }

    /// <summary>The ease curves: 0 maps to 0 and 1 to 1; Back and Elastic overshoot on the way.</summary>
    internal static class Easing
    {
        private const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f
                        : ((float)Math.Sqrt(1 - (-2 * t + 2) * (-2 * t + 2)) + 1f) / 2f;
                case Ease.InBack: return (Overshoot + 1f) * t * t * t - Overshoot * t * t;
                case Ease.OutBack: return 1f + (Overshoot + 1f) * (t - 1) * (t - 1) * (t - 1) + Overshoot * (t - 1) * (t - 1);
                case Ease.InOutBack:
                {
                    const float c = Overshoot * 1.525f;
                    return t < 0.5f
                        ? 4 * t * t * ((c + 1) * 2 * t - c) / 2f
                        : ((2 * t - 2) * (2 * t - 2) * ((c + 1) * (2 * t - 2) + c) + 2) / 2f;
                }
                case Ease.InElastic: return 1f - OutElastic(1f - t);
                case Ease.OutElastic: return OutElastic(t);
                case Ease.InOutElastic: return t < 0.5f ? (1f - OutElastic(1f - 2 * t)) / 2f : (1f + OutElastic(2 * t - 1)) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2 * t)) / 2f : (1f + OutBounce(2 * t - 1)) / 2f;
                // All four Flash eases play linearly in this stub, unlike DOTween, where they
                // flash back and forth over the tween.
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                    return t;
                default: return Out(t, 2); // Unset and OutQuad: DOTween's default ease.
            }
        }

        private static float In(float t, int power) => (float)Math.Pow(t, power);

        private static float Out(float t, int power) => 1f - (float)Math.Pow(1 - t, power);

        private static float InOut(float t, int power)
            => t < 0.5f ? (float)Math.Pow(2, power - 1) * (float)Math.Pow(t, power) : 1f - (float)Math.Pow(-2 * t + 2, power) / 2f;

        private static float OutElastic(float t)
        {
            if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}
