using System.Collections.Generic;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization
{
    /// <summary>
    /// Keeps the handlers whose state is part of the shared room's session.
    /// </summary>
    public class SessionService : SerializationHandlerRegistry, ISessionService
    {
        public void InitializeServices(IEnumerable<ISerializationHandler> handlers)
        {
            Add(handlers);
        }

        public void InitializeServices(IEnumerable<IPhotonSerializationHandler> handlers)
        {
            Add(handlers);
        }
    }
}
