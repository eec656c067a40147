using System.Collections.Generic;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// Keeps serialization handlers, one per id; a later handler with the same id replaces the
    /// earlier one.
    /// </summary>
    public abstract class SerializationHandlerRegistry
    {
        private readonly Dictionary<string, ISerializationHandler> m_handlers = new Dictionary<string, ISerializationHandler>();

        public IReadOnlyCollection<ISerializationHandler> Handlers => m_handlers.Values;

        protected void Add(IEnumerable<ISerializationHandler> handlers)
        {
            foreach (var handler in handlers)
            {
                m_handlers[handler.ProvideID()] = handler;
            }
        }
    }
}
