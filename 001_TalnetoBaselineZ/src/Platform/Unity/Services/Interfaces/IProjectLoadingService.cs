using System;
using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Tells when a project starts and ends loading, and keeps the tasks that run before a project
    /// loads and before its loading ends.
    /// </summary>
    public interface IProjectLoadingService
    {
        event Action<bool> LoadingChanged;

        bool IsLoading { get; }

        void AddPreloadTask(Func<Task> task);

        void RemovePreloadTask(Func<Task> task);

        void AddOnBeforeEndLoadTask(Func<Task> task);

        void RemoveOnBeforeEndLoadTask(Func<Task> task);

        Task RunPreloadTasks();

        Task RunOnBeforeEndLoadTasks();
    }
}
