/*
 * Keeps two static, process-wide lists of setup actions: one for command handlers and one for
 * command serializers. Register adds to both lists and skips an action that is already present.
 * The internal Run methods later apply every stored action, in the order it was added, to the bus
 * or serialization service they are given. An action added after a run is not applied to that bus
 * or service unless the matching method is called again.
 */
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using System;
using System.Collections.Generic;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Application
{
    public static class AppCommandRegistration
    {
        /// <summary>
        /// Add a command handlers and serializers registration to the pool.
        /// </summary>
        /// <param name="registerHandlers">Handlers registration.</param>
        /// <param name="registerSerializers">Serializers registration.</param>
        public static void Register(Action<ICommandBus> registerHandlers, Action<ICommandSerializationService> registerSerializers)
        {
            // Contains compares delegates by equality, so the same method on the same target is
            // stored only once. The two lists are checked separately, so a known handler action
            // paired with a new serializer action adds only the serializer.
            if (s_registerHandlers.Contains(registerHandlers) == false)
            {
                s_registerHandlers.Add(registerHandlers);
            }

            if (s_registerSerializers.Contains(registerSerializers) == false)
            {
                s_registerSerializers.Add(registerSerializers);
            }
        }

        internal static void RegisterHandlers(ICommandBus commandBus)
        {
            // Runs the actions in the order they were registered. Nothing is ever removed from
            // these lists.
            foreach (var register in s_registerHandlers)
            {
                register(commandBus);
            }
        }

        internal static void RegisterSerializers(ICommandSerializationService serializationService)
        {
            foreach (var register in s_registerSerializers)
            {
                register(serializationService);
            }
        }

        /// <summary>
        /// Static, so registrations made from anywhere before the run methods are called are shared
        /// by every caller.
        /// </summary>
        private static readonly List<Action<ICommandBus>> s_registerHandlers = new List<Action<ICommandBus>>();
        private static readonly List<Action<ICommandSerializationService>> s_registerSerializers = new List<Action<ICommandSerializationService>>();
    }
}
