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

        /// <summary>
        /// Writes the handler's state into the session, where the room's users read it.
        /// </summary>
        void WriteServiceDto(ISerializationHandler handler);
    }
}
