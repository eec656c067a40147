// Stand-in for DOTween (Demigiant): tweens, tweeners and sequences that advance with the engine's frame clock.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// A running animation. It starts on the first frame after it is created, waits out its delay,
    /// then plays once and kills itself when complete.
    /// </summary>
    public abstract class Tween
    {
        internal object m_target;
        internal float m_delay;
        internal float m_duration;
        internal Ease m_ease;
        internal Sequence m_sequence;
        internal TweenCallback m_onStart, m_onUpdate, m_onComplete, m_onKill;

        private float m_elapsed;
        private bool m_started, m_completed, m_active = true;
        private TaskCompletionSource<bool> m_done;

        internal Tween(float duration, Ease ease)
        {
            m_duration = Math.Max(0f, duration);
            m_ease = ease;
            TweenManager.Add(this);
        }

        internal bool Completed => m_completed;

        internal bool TargetDestroyed => m_target is UnityEngine.Object o && o == null;

        /// <summary>False once the tween is killed, which it is on completion.</summary>
        public bool IsActive() => m_active;

        /// <summary>Stops the tween, optionally jumping to its end first; nested tweens obey only their sequence.</summary>
        public void Kill(bool complete = false)
        {
            if (!m_active || m_sequence != null) return;
            if (complete) Complete();
            Die();
        }

        /// <summary>Jumps to the end, skipping any delay, and runs the completion callbacks.</summary>
        public void Complete()
        {
            if (!m_active || m_completed || m_sequence != null) return;
            Goto(m_duration);
        }

        /// <summary>Completes when the tween completes or is killed.</summary>
        public Task AsyncWaitForCompletion()
        {
            if (!m_active || m_completed) return Task.CompletedTask;
            m_done ??= new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            return m_done.Task;
        }

        /// <summary>Advances a top-level tween by one frame.</summary>
        internal void Step(float deltaTime)
        {
            if (TargetDestroyed)
            {
                Die();
                return;
            }
            m_elapsed += deltaTime;
            if (m_elapsed >= m_delay) Goto(m_elapsed - m_delay);
        }

        /// <summary>Shows the tween at the given time after its delay, starting and completing it as that time requires.</summary>
        internal void Goto(float time)
        {
            if (!m_started)
            {
                m_started = true;
                Startup();
                Call(m_onStart);
                if (!m_active) return;
            }
            bool end = time >= m_duration;
            Render(end ? 1f : Easing.Evaluate(m_ease, time / m_duration), end);
            if (!m_active) return;
            Call(m_onUpdate);
            if (!end || !m_active) return;
            m_completed = true;
            Call(m_onComplete);
            m_done?.TrySetResult(true);
            if (m_sequence == null) Die();
        }

        internal void Die()
        {
            if (!m_active) return;
            m_active = false;
            TweenManager.Remove(this);
            OnDie();
            Call(m_onKill);
            m_done?.TrySetResult(true);
        }

        /// <summary>Reads the start values, when the tween first plays.</summary>
        internal virtual void Startup() { }

        /// <summary>Applies the eased fraction of the way; end is true for the exact final state.</summary>
        internal abstract void Render(float fraction, bool end);

        internal virtual void OnDie() { }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>A tween of one value from its start to an end value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(float duration) : base(duration, Ease.OutQuad) { }

        /// <summary>Plays backwards: from the end value, set at once, to the current value.</summary>
        public abstract Tweener From();

        /// <summary>
        /// Starts from the given value, set at once: a float tween's value, a colour's alpha, or
        /// every axis of a vector.
        /// </summary>
        public abstract Tweener From(float fromValue);
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> m_getter;
        private readonly DOSetter<T> m_setter;
        private readonly Func<T, T, float, T> m_lerp;
        private T m_start, m_end;
        private bool m_fromSet;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) : base(duration)
        {
            m_getter = getter;
            m_setter = setter;
            m_end = endValue;
            m_lerp = lerp;
        }

        /// <summary>Chooses the end from the start value when the tween starts (shortest rotations, look-at).</summary>
        internal Func<T, T, T> ResolveEnd { get; set; }

        internal override void Startup()
        {
            if (!m_fromSet) m_start = m_getter();
            if (ResolveEnd != null) m_end = ResolveEnd(m_start, m_end);
        }

        internal override void Render(float fraction, bool end)
        {
            if (!TargetDestroyed) m_setter(end ? m_end : m_lerp(m_start, m_end, fraction));
        }

        public override Tweener From()
        {
            var current = m_getter();
            return SetFrom(m_end, current);
        }

        public override Tweener From(float fromValue)
        {
            object value = m_end switch
            {
                float _ => fromValue,
                Vector2 _ => new Vector2(fromValue, fromValue),
                Vector3 _ => new Vector3(fromValue, fromValue, fromValue),
                Color _ => WithAlpha((Color)(object)m_getter(), fromValue),
                _ => throw new NotSupportedException($"From(float) on a {typeof(T).Name} tween"),
            };
            return SetFrom((T)value, m_end);
        }

        private Tweener SetFrom(T start, T end)
        {
            m_start = start;
            m_end = end;
            m_fromSet = true;
            if (!TargetDestroyed) m_setter(start);
            return this;
        }

        private static Color WithAlpha(Color c, float alpha)
        {
            c.a = alpha;
            return c;
        }
    }

    /// <summary>
    /// A timeline of tweens, intervals and callbacks, played as one tween. Nested tweens start
    /// when the timeline reaches them, so each starts from where the ones before it left off.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float Time;
            public Tween Tween;
            public TweenCallback Callback;
            public bool Fired;
        }

        private readonly List<Item> m_items = new List<Item>();
        private float m_lastStart;

        internal Sequence() : base(0f, Ease.Linear) { }

        /// <summary>Adds the tween at the end of the timeline.</summary>
        public Sequence Append(Tween t) => Insert(m_duration, t);

        /// <summary>Adds the tween at the start time of the last added tween.</summary>
        public Sequence Join(Tween t) => Insert(m_lastStart, t);

        /// <summary>Adds the tween at the given time; its own delay is kept.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t == this || !t.IsActive() || t.m_sequence != null) return this;
            TweenManager.Remove(t);
            t.m_sequence = this;
            m_items.Add(new Item { Time = atPosition, Tween = t });
            m_lastStart = atPosition;
            m_duration = Math.Max(m_duration, atPosition + t.m_delay + t.m_duration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            if (callback != null) m_items.Add(new Item { Time = m_duration, Callback = callback });
            return this;
        }

        internal override void Render(float fraction, bool end)
        {
            float position = fraction * m_duration;
            foreach (var item in m_items.ToArray())
            {
                if (!IsActive()) return;
                if (item.Callback != null)
                {
                    if (!item.Fired && (end || position >= item.Time))
                    {
                        item.Fired = true;
                        Call(item.Callback);
                    }
                    continue;
                }
                var t = item.Tween;
                float local = position - item.Time - t.m_delay;
                if (t.Completed || !t.IsActive() || (!end && local < 0f)) continue;
                t.Goto(end ? t.m_duration : local);
            }
        }

        internal override void OnDie()
        {
            foreach (var item in m_items)
            {
                item.Tween?.Die();
            }
        }
    }

    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }
}
