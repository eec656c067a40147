using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Utils;

namespace Talneto.BaselineZ.Platform.Core.CommandSystem
{
    /// <summary>
    /// Runs each command through the handler registered for its type. The modules' handlers from
    /// AppCommandRegistration are registered when the bus is created. In a shared room a command
    /// also goes, serialized, to the other users, whose buses run it.
    /// </summary>
    public class CommandBus : ICommandBusWithSync, IOnEventCallback, IDisposable
    {
        /// <summary>
        /// The room event that carries a command.
        /// </summary>
        public const byte CommandEventCode = 1;

        private readonly Dictionary<Type, Func<object, Task>> m_handlers = new Dictionary<Type, Func<object, Task>>();
        private readonly ICommandSerializationService m_serializationService;

        public CommandBus(ICommandSerializationService serializationService)
        {
            m_serializationService = serializationService;
            AppCommandRegistration.RegisterHandlers(this);
            PhotonNetwork.AddCallbackTarget(this);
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
            if (command != null && PhotonNetwork.InRoom)
            {
                PhotonNetwork.RaiseEvent(CommandEventCode, m_serializationService.Serialize(command), RaiseEventOptions.Default, SendOptions.SendReliable);
            }

            return Run(command);
        }

        public void OnEvent(EventData photonEvent)
        {
            if (photonEvent.Code == CommandEventCode)
            {
                Run(m_serializationService.Deserialize((string)photonEvent.CustomData));
            }
        }

        public void Dispose()
        {
            PhotonNetwork.RemoveCallbackTarget(this);
        }

        private Task Run(object command)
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
