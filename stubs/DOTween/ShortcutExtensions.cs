// Stand-in for DOTween (Demigiant): the settings chained on tweens and the DO… shortcuts on engine types.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>Settings that return the tween itself, so chains keep its type.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.m_ease = ease;
            return t;
        }

        /// <summary>Waits this long before starting; the start values are read when the delay ends.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.m_delay = Mathf.Max(0f, delay);
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_onStart = action;
            return t;
        }

        /// <summary>Called each time the tween is updated, after the new value is set.</summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_onComplete = action;
            return t;
        }

        /// <summary>Called when the tween is killed, by Kill or by its completion.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.m_onKill = action;
            return t;
        }
    }

    /// <summary>Tweens of engine objects' properties; each tween's target is the object it animates.</summary>
    public static class ShortcutExtensions
    {
        private static Tweener On(this Tweener t, object target)
        {
            t.m_target = target;
            return t;
        }

        #region Transform

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.position, v => target.position = v, endValue, duration).On(target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration).On(target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).On(target);

        /// <summary>Scales every axis to the same value.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => DOTween.To(() => target.localScale.y, v => target.localScale = With(target.localScale, 1, v), endValue, duration).On(target);

        /// <summary>Turns to the local Euler angles, each axis the short way round.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
            => EulerTween(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration).On(target);

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
            => QuaternionTween(() => target.rotation, v => target.rotation = v, endValue, duration).On(target);

        private static Vector3 With(Vector3 v, int axis, float value)
        {
            v[axis] = value;
            return v;
        }

        private static ValueTweener<Vector3> EulerTween(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped)
            {
                ResolveEnd = (start, end) => new Vector3(
                    start.x + Mathf.DeltaAngle(start.x, end.x),
                    start.y + Mathf.DeltaAngle(start.y, end.y),
                    start.z + Mathf.DeltaAngle(start.z, end.z)),
            };
        }

        private static ValueTweener<Quaternion> QuaternionTween(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Quaternion endValue, float duration)
            => new ValueTweener<Quaternion>(getter, setter, endValue, duration, Quaternion.SlerpUnclamped);

        #endregion

        #region UI

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.To(() => target.alpha, v => target.alpha = v, endValue, duration).On(target);

        /// <summary>Fades the alpha of an Image, a TextMeshPro text or any other graphic.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.To(() => target.color.a, v => target.color = WithAlpha(target.color, v), endValue, duration).On(target);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => DOTween.To(() => target.color, v => target.color = v, endValue, duration).On(target);

        #endregion

        #region Material

        /// <summary>Fades the alpha of the main colour.</summary>
        public static Tweener DOFade(this Material target, float endValue, float duration)
            => DOTween.To(() => target.color.a, v => target.color = WithAlpha(target.color, v), endValue, duration).On(target);

        public static Tweener DOColor(this Material target, Color endValue, float duration)
            => DOTween.To(() => target.color, v => target.color = v, endValue, duration).On(target);

        #endregion

        #region Kill

        /// <summary>Kills the running tweens whose target is this object; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);

        #endregion

        private static Color WithAlpha(Color c, float alpha)
        {
            c.a = alpha;
            return c;
        }
    }
}
