// Stand-in for Unity's coroutine scheduler and yield instructions (Unity engine): a coroutine runs
// to its first yield at once, then resumes each frame when its yield instruction allows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float ResumeTime;
        internal bool Finished;
        internal int LastFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly double m_end;
        public WaitForSecondsRealtime(float time) { m_end = StandIn.Player.RealTime + time; }
        public override bool keepWaiting => StandIn.Player.RealTime < m_end;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_running = new List<Coroutine>();
        private static readonly object s_endOfFrame = new object();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            s_running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c == null) return;
            c.Finished = true;
            s_running.Remove(c);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_running.Where(c => c.Owner == (object)owner && c.Root == routine).ToList()) Stop(c);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_running.Where(c => ReferenceEquals(c.Owner, owner)).ToList()) Stop(c);
        }

        internal static void StopInactive()
        {
            foreach (var c in s_running.Where(c => c.Owner.m_isDestroyed || !c.Owner.gameObject.activeInHierarchy).ToList()) Stop(c);
        }

        /// <summary>Resumes every coroutine whose wait is over; endOfFrame selects the WaitForEndOfFrame ones.</summary>
        internal static void Step(bool endOfFrame)
        {
            foreach (var c in s_running.ToList())
            {
                if (c.Finished) continue;
                if (c.Owner.m_isDestroyed || !c.Owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                if ((c.Waiting == s_endOfFrame) != endOfFrame) continue;
                if (!endOfFrame && c.LastFrame == Time.frameCount) continue;
                if (IsWaiting(c)) continue;
                Advance(c);
            }
        }

        private static bool IsWaiting(Coroutine c)
        {
            switch (c.Waiting)
            {
                case null: return false;
                case WaitForSeconds _: return Time.time < c.ResumeTime;
                case CustomYieldInstruction custom: return custom.keepWaiting;
                case Coroutine other: return !other.Finished;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        private static void Advance(Coroutine c)
        {
            c.Waiting = null;
            c.LastFrame = Time.frameCount;
            while (c.Stack.Count > 0)
            {
                var top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.Owner);
                    Stop(c);
                    return;
                }
                if (!moved)
                {
                    c.Stack.Pop();
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForEndOfFrame _:
                        c.Waiting = s_endOfFrame;
                        return;
                    case WaitForSeconds w:
                        c.Waiting = w;
                        c.ResumeTime = Time.time + w.Seconds;
                        return;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        c.Waiting = custom;
                        return;
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other.Finished) continue;
                        c.Waiting = other;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        c.Waiting = op;
                        return;
                    default:
                        return;
                }
            }
            Stop(c);
        }
    }
}
