using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Utils;

namespace Talneto.BaselineZ.Platform.Core.CommandSystem
{
    /// <summary>
    /// Runs each command through the handler registered for its type. The modules' handlers from
    /// AppCommandRegistration are registered when the bus is created.
    /// </summary>
    public class CommandBus : ICommandBusWithSync
    {
        private readonly Dictionary<Type, Func<object, Task>> m_handlers = new Dictionary<Type, Func<object, Task>>();

        public CommandBus()
        {
            AppCommandRegistration.RegisterHandlers(this);
        }

        /// <summary>
        /// A later handler for the same command type replaces the earlier one.
        /// </summary>
        public void RegisterHandler<TCommand>(Func<TCommand, Task> handler)
        {
            m_handlers[typeof(TCommand)] = command => handler((TCommand)command);
        }

        public Task DispatchAsync(object command)
        {
            if (command == null || !m_handlers.TryGetValue(command.GetType(), out var handler))
            {
                DebugTools.LogError($"No handler for command {command?.GetType().Name ?? "null"}");
                return Task.CompletedTask;
            }

            return handler(command);
        }
    }
}
