using System.Collections.Generic;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// Saves and restores the state of the services that take part, with the project.
    /// </summary>
    public interface ISerializationService
    {
        void InitializeServices(IEnumerable<ISerializationHandler> handlers);

        void InitializeServices(IEnumerable<IJSonSerializationHandler> handlers);
    }
}
