using System.Collections.Generic;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// Keeps the state of the services that take part in the shared room's session.
    /// </summary>
    public interface ISessionService
    {
        void InitializeServices(IEnumerable<ISerializationHandler> handlers);

        void InitializeServices(IEnumerable<IPhotonSerializationHandler> handlers);
    }
}
