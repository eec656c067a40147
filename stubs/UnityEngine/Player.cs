// Stand-in for the Unity player loop (Unity engine): keeps the loaded scenes and their objects, calls
// the MonoBehaviour messages in Unity's order, runs coroutines and main-thread continuations, and
// destroys objects at the end of the frame. The host drives it with Frame().
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Player
    {
        private static readonly Dictionary<int, List<GameObject>> s_roots = new Dictionary<int, List<GameObject>>();
        private static readonly List<Component> s_pendingStart = new List<Component>();
        private static readonly List<(Object target, float time)> s_pendingDestroy = new List<(Object, float)>();
        private static List<Component> s_loading;
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();

        /// <summary>The main-thread context; async continuations posted to it run during the frame.</summary>
        public static readonly MainThreadContext Context = new MainThreadContext();

        /// <summary>The thread that runs frames.</summary>
        public static Thread MainThread { get; private set; }

        /// <summary>Frames per second of engine time; each frame also takes at least that long in real time.</summary>
        public static int FrameRate { get; set; } = 60;

        internal static double RealTime => s_clock.Elapsed.TotalSeconds;

        internal static Scene SceneForNewObjects => SceneManager.SceneForNewObjects;

        /// <summary>Makes the calling thread the main thread, with the main-thread context installed.</summary>
        public static void Attach()
        {
            MainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        #region Registry

        internal static void Register(GameObject go) => Root(go);

        internal static void Root(GameObject go)
        {
            var key = go.m_scene.handle;
            if (!s_roots.TryGetValue(key, out var list)) s_roots[key] = list = new List<GameObject>();
            if (!list.Contains(go)) list.Add(go);
        }

        internal static void Unroot(GameObject go)
        {
            if (s_roots.TryGetValue(go.m_scene.handle, out var list)) list.Remove(go);
        }

        internal static int RootIndex(GameObject go) => s_roots.TryGetValue(go.m_scene.handle, out var list) ? list.IndexOf(go) : 0;

        internal static GameObject[] Roots(Scene scene)
            => s_roots.TryGetValue(scene.handle, out var list) ? list.Where(g => !g.m_isDestroyed).ToArray() : new GameObject[0];

        /// <summary>Every live object of the loaded scenes, in hierarchy order.</summary>
        public static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (var handle in s_roots.Keys.ToList())
            {
                foreach (var root in s_roots[handle].ToList())
                {
                    foreach (var go in Walk(root.transform)) yield return go;
                }
            }
        }

        private static IEnumerable<GameObject> Walk(Transform t)
        {
            if (t.gameObject.m_isDestroyed) yield break;
            yield return t.gameObject;
            foreach (var child in t.Children.ToList())
            {
                foreach (var go in Walk(child)) yield return go;
            }
        }

        #endregion

        #region Life cycle

        /// <summary>
        /// While a scene is built, new components wait; ActivateLoaded then wakes them in execution
        /// order, as Unity does after deserializing a scene.
        /// </summary>
        internal static void BeginLoading() => s_loading = new List<Component>();

        internal static void ActivateLoaded()
        {
            var loaded = s_loading;
            s_loading = null;
            foreach (var c in loaded.OrderBy(ExecutionOrder).ToList())
            {
                if (!c.m_isDestroyed && c.gameObject.activeInHierarchy) Wake(c);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (s_loading != null)
            {
                s_loading.Add(c);
                return;
            }
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        private static void Wake(Component c)
        {
            if (!c.m_playerAwoken)
            {
                c.m_playerAwoken = true;
                Messages.Invoke(c, "Awake");
                if (c.m_isDestroyed) return;
            }
            if (c is Behaviour b && b.enabled && !c.m_playerEnabled && c.gameObject.activeInHierarchy)
            {
                c.m_playerEnabled = true;
                Messages.Invoke(c, "OnEnable");
                if (!c.m_playerStarted && !s_pendingStart.Contains(c)) s_pendingStart.Add(c);
            }
        }

        private static void Sleep(Component c)
        {
            if (!c.m_playerEnabled) return;
            c.m_playerEnabled = false;
            Messages.Invoke(c, "OnDisable");
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool active)
        {
            foreach (var c in Affected(go, true).ToList())
            {
                if (active) Wake(c);
                else Sleep(c);
            }
            if (!active) Coroutines.StopInactive();
        }

        /// <summary>The components of the object whose active state changed, and of its children that are active themselves.</summary>
        private static IEnumerable<Component> Affected(GameObject go, bool changed = false)
        {
            if (!changed && !go.activeSelf) yield break;
            foreach (var c in go.Components.ToList()) yield return c;
            foreach (var child in go.transform.Children.ToList())
            {
                foreach (var c in Affected(child.gameObject)) yield return c;
            }
        }

        internal static void OnEnabledChanged(Behaviour b, bool enabled)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy || !b.m_playerAwoken) return;
            if (enabled) Wake(b);
            else Sleep(b);
        }

        internal static int ExecutionOrder(Component c)
        {
            // Only the DefaultExecutionOrder attribute sets the order here; the order that Unity
            // also takes from the project's Script Execution Order settings is not applied.
            var attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(c.GetType(), typeof(DefaultExecutionOrder), true);
            return attribute?.order ?? 0;
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            lock (s_pendingDestroy) s_pendingDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_isDestroyed) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (var child in go.transform.Children.ToList()) DestroyNow(child.gameObject);
                    foreach (var c in go.Components.ToList()) DestroyComponent(c);
                    go.m_isDestroyed = true;
                    if (go.transform.parent != null) go.transform.parent.Children.Remove(go.transform);
                    else Unroot(go);
                    break;
                // Destroying a Transform destroys its whole GameObject in this stub, while Unity
                // refuses to destroy a Transform and logs an error.
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.Components.Remove(c);
                    break;
                case ScriptableObject so:
                    Messages.Invoke(so, "OnDisable");
                    Messages.Invoke(so, "OnDestroy");
                    so.m_isDestroyed = true;
                    break;
                default:
                    obj.m_isDestroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_isDestroyed) return;
            if (c.gameObject.activeInHierarchy) Sleep(c);
            if (c.m_playerAwoken) Messages.Invoke(c, "OnDestroy");
            c.m_isDestroyed = true;
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            s_pendingStart.Remove(c);
        }

        #endregion

        #region Frame

        /// <summary>
        /// Runs one frame: Start of new scripts, FixedUpdate (one fixed step a frame), Update, coroutines and main-thread continuations,
        /// LateUpdate, end-of-frame coroutines, then the destroys that are due.
        /// </summary>
        public static void Frame()
        {
            if (MainThread == null) Attach();
            var frameStart = RealTime;
            // Engine time always advances by exactly 1/FrameRate a frame, for example 1/60 of a
            // second at the default rate, however long the frame really took, while Unity advances
            // it by the real time that passed.
            Time.Advance(1f / FrameRate);
            Input.BeginFrame();
            SceneManager.RunPendingLoads();

            foreach (var c in s_pendingStart.OrderBy(ExecutionOrder).ToList())
            {
                s_pendingStart.Remove(c);
                if (c.m_isDestroyed || c.m_playerStarted || !(c is Behaviour b) || !b.isActiveAndEnabled) continue;
                c.m_playerStarted = true;
                Messages.Invoke(c, "Start");
            }

            var behaviours = AllGameObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components.OfType<MonoBehaviour>()).OrderBy(ExecutionOrder).ToList();
            Each(behaviours, "FixedUpdate");
            Each(behaviours, "Update");
            Coroutines.Step(false);
            Context.RunPending();
            Each(behaviours, "LateUpdate");
            Coroutines.Step(true);

            List<(Object target, float time)> due;
            lock (s_pendingDestroy)
            {
                due = s_pendingDestroy.Where(d => d.time <= Time.time).ToList();
                s_pendingDestroy.RemoveAll(d => d.time <= Time.time);
            }
            foreach (var d in due) DestroyNow(d.target);

            var rest = 1.0 / FrameRate - (RealTime - frameStart);
            if (rest > 0) Thread.Sleep((int)Math.Ceiling(rest * 1000));
            Context.RunPending();
        }

        private static void Each(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var b in behaviours)
            {
                if (b.m_isDestroyed || !b.m_playerStarted || !b.isActiveAndEnabled) continue;
                Messages.Invoke(b, message);
            }
        }

        /// <summary>The app gains or loses focus: OnApplicationFocus goes to every active script.</summary>
        public static void SetFocus(bool focus)
        {
            Application.RaiseFocus(focus);
            foreach (var b in AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList())
            {
                if (b.isActiveAndEnabled) Messages.Invoke(b, "OnApplicationFocus", focus);
            }
        }

        /// <summary>Runs frames until the condition holds or the engine-time limit passes.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 10f)
        {
            var end = Time.time + seconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Frame();
            }
            return true;
        }

        #endregion
    }

    /// <summary>Queues continuations posted from any thread and runs them on the main thread during a frame.</summary>
    public sealed class MainThreadContext : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback callback, object state)> m_queue = new Queue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (m_queue) m_queue.Enqueue((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Player.MainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        internal void RunPending()
        {
            while (true)
            {
                (SendOrPostCallback callback, object state) item;
                lock (m_queue)
                {
                    if (m_queue.Count == 0) return;
                    item = m_queue.Dequeue();
                }
                try
                {
                    item.callback(item.state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
