using System.Collections.Generic;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Calls the registered handlers when a project loads or closes, in the order of their callback
    /// indexes.
    /// </summary>
    public interface IProjectLoadAndCloseEventsService
    {
        void InitializeServices(IEnumerable<IProjectHandler> handlers);

        void Register(IProjectHandler handler);

        void UnRegister(IProjectHandler handler);
    }
}
