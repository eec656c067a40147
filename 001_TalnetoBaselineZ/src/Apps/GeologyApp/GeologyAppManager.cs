using Talneto.BaselineZ.Platform.Unity.Application;

namespace Talneto.BaselineZ.Apps.GeologyApp
{
    /// <summary>
    /// The app manager of the geology app. It runs before the scene's installers, so the modules
    /// have registered their services when the installers run. The geology app needs no set-up of
    /// its own beyond the shared services and its datasets.
    /// </summary>
    [UnityEngine.DefaultExecutionOrder(-10000)]
    public class GeologyAppManager : AppManagerBase
    {
        protected override void SetupApplication()
        {
        }

        protected override void SetupConfiguration()
        {
        }
    }
}
