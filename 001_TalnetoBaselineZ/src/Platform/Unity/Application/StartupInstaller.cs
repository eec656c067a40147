/*
 * Adds its container to the shared ServiceContainer, runs the binding actions registered for
 * StartupInstaller, and removes the container again in OnDestroy.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Application;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Application
{
    public class StartupInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            ServiceContainer.Instance.AddContainer(Container);

            #region Additional services
            InstallerExtensions.Install<StartupInstaller>(Container);
            #endregion
        }

        public void OnDestroy()
        {
            ServiceContainer.Instance.RemoveContainer(Container);
        }
    }
}
