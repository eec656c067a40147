using System;
using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Gives work to the Unity main thread and tells its frame updates.
    /// </summary>
    public interface IUnityThreadHelperService
    {
        event Action OnUpdate;

        event Action OnQuit;

        void EnsureMainThread(Action action);

        Task QueueLightTask(Func<Task> task);

        Task QueueHeavyOperationsAwaitable(Func<Task> task);

        Task WaitUntilTrue(Func<bool> predicate, int updatesPerSecond, float timeoutSeconds);
    }
}
