using System;
using System.Threading.Tasks;

namespace Talneto.BaselineZ.Platform.Core.CommandSystem
{
    /// <summary>
    /// Runs a command through the handler registered for its type.
    /// </summary>
    public interface ICommandBus
    {
        void RegisterHandler<TCommand>(Func<TCommand, Task> handler);

        Task DispatchAsync(object command);
    }
}
