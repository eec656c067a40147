/*
 * Adds its container to the shared ServiceContainer and runs the extra binding actions registered
 * for SketchInstaller. OnDestroy removes the container.
 */
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Application;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Application
{
    /// <summary>
    /// Binds the services needed for sketch library.
    /// </summary>
    public class SketchInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            ServiceContainer.Instance.AddContainer(Container);


            #region Additional services
            InstallerExtensions.Install<SketchInstaller>(Container);
            #endregion
        }

        public void OnDestroy()
        {
            // Undoes the AddContainer call made in InstallBindings.
            ServiceContainer.Instance.RemoveContainer(Container);
        }
    }
}
