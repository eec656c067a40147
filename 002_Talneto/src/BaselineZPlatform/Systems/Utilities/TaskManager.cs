using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Talneto.BaselineZPlatform.Systems.Utilities
{
    /// <summary>
    /// Shares one running task per key: callers asking for a key while its task runs get that same
    /// task; once it has finished, the next call starts a new one.
    /// </summary>
    public class TaskManager<TKey, TValue>
    {
        private readonly Func<TKey, Task<TValue>> m_factory;
        private readonly Dictionary<TKey, Task<TValue>> m_running = new Dictionary<TKey, Task<TValue>>();

        public TaskManager(Func<TKey, Task<TValue>> factory)
        {
            m_factory = factory;
        }

        public async Task<TValue> GetResult(TKey key)
        {
            Task<TValue> task;
            lock (m_running)
            {
                if (!m_running.TryGetValue(key, out task))
                {
                    task = m_factory(key);
                    m_running.Add(key, task);
                }
            }

            try
            {
                return await task;
            }
            finally
            {
                lock (m_running)
                {
                    if (m_running.TryGetValue(key, out var current) && current == task)
                    {
                        m_running.Remove(key);
                    }
                }
            }
        }
    }
}
