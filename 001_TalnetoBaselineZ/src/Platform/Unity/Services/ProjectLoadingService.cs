/*
 * Keeps two lists of task factories that project opening awaits, one run before and one near the
 * end of loading. It also turns the progress monitor's type updates into a loading flag with a
 * change event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Follows the progress monitor: a project is loading while the progress is LOADING. The added
    /// tasks of a kind run together.
    /// </summary>
    public class ProjectLoadingService : IProjectLoadingService
    {
        public event Action<bool> LoadingChanged;

        public bool IsLoading { get; private set; }

        private readonly List<Func<Task>> m_preloadTasks = new List<Func<Task>>();
        private readonly List<Func<Task>> m_onBeforeEndLoadTasks = new List<Func<Task>>();

        public ProjectLoadingService(IProgressMonitorService progressMonitorService)
        {
            progressMonitorService.ProgressTypeUpdated += OnProgressTypeUpdated;
        }

        public void AddPreloadTask(Func<Task> task) => m_preloadTasks.Add(task);

        public void RemovePreloadTask(Func<Task> task) => m_preloadTasks.Remove(task);

        public void AddOnBeforeEndLoadTask(Func<Task> task) => m_onBeforeEndLoadTasks.Add(task);

        public void RemoveOnBeforeEndLoadTask(Func<Task> task) => m_onBeforeEndLoadTasks.Remove(task);

        /// <summary>
        /// Each factory is invoked when this is called, and all of them run concurrently; the
        /// returned task completes when all have, and at once when the list is empty.
        /// </summary>
        public Task RunPreloadTasks() => Task.WhenAll(m_preloadTasks.Select(task => task()));

        public Task RunOnBeforeEndLoadTasks() => Task.WhenAll(m_onBeforeEndLoadTasks.Select(task => task()));

        private void OnProgressTypeUpdated(ProgressType progressType)
        {
            var isLoading = progressType == ProgressType.LOADING;
            // Only a change raises LoadingChanged: repeated LOADING updates do nothing, and since
            // IsLoading starts false, a first non-loading update is ignored too.
            if (isLoading == IsLoading)
            {
                return;
            }

            IsLoading = isLoading;
            LoadingChanged?.Invoke(isLoading);
        }
    }
}
