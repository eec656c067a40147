/*
 * Lets any thread hand work to Unity's main thread. Callers put work into two locked queues and a
 * list of next-frame waiters. Update drains them on the main thread in a fixed order: waiters
 * first, then all queued light actions, then one heavy operation, then the OnUpdate listeners. The
 * task-returning methods wrap the work so that a TaskCompletionSource completes, or faults, when
 * the work's own task ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Utils;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Runs queued work on the main thread during Update: every light task and main-thread action
    /// each frame, and at most one heavy operation per frame.
    /// </summary>
    public class UnityThreadHelperService : Singleton<UnityThreadHelperService>, IUnityThreadHelperService
    {
        #region Private members

        private readonly Queue<Action> m_mainThreadActions = new Queue<Action>();
        private readonly Queue<Action> m_heavyOperations = new Queue<Action>();
        private readonly List<TaskCompletionSource<bool>> m_nextFrameWaiters = new List<TaskCompletionSource<bool>>();
        /// <summary>
        /// Stays -1 until Awake, so before then IsMainThread is false and EnsureMainThread queues
        /// every action.
        /// </summary>
        private int m_mainThreadId = -1;

        #endregion

        public event Action OnUpdate;
        public event Action OnQuit;

        #region Unity messages

        protected override void Awake()
        {
            base.Awake();
            m_mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        private void Update()
        {
            List<TaskCompletionSource<bool>> waiters;
            lock (m_nextFrameWaiters)
            {
                // Copied and cleared under the lock and completed outside it; a waiter added while
                // these complete waits for a later Update.
                waiters = new List<TaskCompletionSource<bool>>(m_nextFrameWaiters);
                m_nextFrameWaiters.Clear();
            }

            foreach (var waiter in waiters)
            {
                waiter.TrySetResult(true);
            }

            // Loops until the queue is empty, so actions queued by a running action also run in
            // this frame.
            while (TryDequeue(m_mainThreadActions, out var action))
            {
                Run(action);
            }

            // At most one heavy operation runs per frame; for example, three queued ones finish
            // over three Updates.
            if (TryDequeue(m_heavyOperations, out var heavy))
            {
                Run(heavy);
            }

            OnUpdate?.Invoke();
        }

        private void OnApplicationQuit()
        {
            OnQuit?.Invoke();
        }

        #endregion

        #region Public methods

        public bool IsMainThread => Thread.CurrentThread.ManagedThreadId == m_mainThreadId;

        /// <summary>
        /// Runs the action now when called on the main thread, else during the next Update.
        /// </summary>
        public void EnsureMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }

            Enqueue(m_mainThreadActions, action);
        }

        public Task EnsureMainThreadAwait(Action action)
        {
            // Wraps the action in an already completed task, so a thrown exception faults the
            // returned task.
            return EnsureMainThreadAwait(() =>
            {
                action();
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Completes when the task, started on the main thread, has finished.
        /// </summary>
        public Task EnsureMainThreadAwait(Func<Task> task)
        {
            var completion = new TaskCompletionSource<bool>();
            EnsureMainThread(() => Complete(task, completion));
            return completion.Task;
        }

        public Task QueueLightTask(Func<Task> task)
        {
            var completion = new TaskCompletionSource<bool>();
            // Always queued, even from the main thread, unlike EnsureMainThreadAwait, which runs
            // the work at once there.
            Enqueue(m_mainThreadActions, () => Complete(task, completion));
            return completion.Task;
        }

        public Task QueueHeavyOperationsAwaitable(Func<Task> task)
        {
            var completion = new TaskCompletionSource<bool>();
            Enqueue(m_heavyOperations, () => Complete(task, completion));
            return completion.Task;
        }

        public Task WaitForNextFrame()
        {
            var completion = new TaskCompletionSource<bool>();
            lock (m_nextFrameWaiters)
            {
                m_nextFrameWaiters.Add(completion);
            }

            return completion.Task;
        }

        public Task WaitUntilTrue(Func<bool> predicate, int updatesPerSecond, float timeoutSeconds)
        {
            return WaitUntil(predicate, updatesPerSecond, timeoutSeconds);
        }

        /// <summary>
        /// Polls the predicate updatesPerSecond times a second; gives up silently after the timeout.
        /// </summary>
        public static async Task WaitUntil(Func<bool> predicate, int UpdatesPerSecond = 20, float TimeoutSeconds = 30f)
        {
            // Math.Max guards a zero or negative rate: 20 gives a 50 ms delay, and 0 gives one
            // second.
            var delay = TimeSpan.FromSeconds(1.0 / Math.Max(1, UpdatesPerSecond));
            var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(TimeoutSeconds);
            // The predicate is checked before each delay, so a true one returns at once; reaching
            // the timeout ends the loop with no error.
            while (!predicate() && DateTime.UtcNow < deadline)
            {
                await Task.Delay(delay);
            }
        }

        #endregion

        #region Private methods

        private static void Enqueue(Queue<Action> queue, Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
            }
        }

        private static bool TryDequeue(Queue<Action> queue, out Action action)
        {
            lock (queue)
            {
                action = queue.Count > 0 ? queue.Dequeue() : null;
                return action != null;
            }
        }

        private static void Run(Action action)
        {
            try
            {
                // Only a synchronous throw is caught here; for Complete wrappers, failures go to
                // the TaskCompletionSource instead.
                action();
            }
            catch (Exception e)
            {
                DebugTools.LogError(e);
            }
        }

        /// <summary>
        /// This is async void, so the queue's Run returns at the first await; the
        /// TaskCompletionSource is what tracks the end of the work.
        /// </summary>
        private static async void Complete(Func<Task> task, TaskCompletionSource<bool> completion)
        {
            try
            {
                // A synchronous throw from task() lands in the catch too, so the caller's task
                // faults instead of the frame.
                await task();
                completion.TrySetResult(true);
            }
            catch (Exception e)
            {
                completion.TrySetException(e);
            }
        }

        #endregion
    }
}
