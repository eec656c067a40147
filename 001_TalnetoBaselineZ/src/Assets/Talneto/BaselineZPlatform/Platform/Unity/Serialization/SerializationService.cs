using System.Collections.Generic;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// Keeps the handlers whose state is saved with the project.
    /// </summary>
    public class SerializationService : SerializationHandlerRegistry, ISerializationService
    {
        public void InitializeServices(IEnumerable<ISerializationHandler> handlers)
        {
            Add(handlers);
        }

        public void InitializeServices(IEnumerable<IJSonSerializationHandler> handlers)
        {
            Add(handlers);
        }
    }
}
