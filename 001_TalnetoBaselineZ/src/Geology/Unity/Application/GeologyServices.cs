using Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Application
{
    /// <summary>
    /// The geology module: registers for the StartupInstaller the platform services that the
    /// GeologyInstaller's services and view models take.
    /// </summary>
    public static class GeologyServices
    {
        public static void SetupServices()
        {
            InstallerExtensions.Register<StartupInstaller>(InstallServices);
        }

        private static void InstallServices(DiContainer container)
        {
            container.BindInterfacesAndSelfTo<ScalingService>().AsSingle();
            container.BindInterfacesAndSelfTo<Control3DService>().AsSingle();
            container.BindInterfacesAndSelfTo<AdminViewModelRegistrationService>().AsSingle().NonLazy();
            container.BindInterfacesAndSelfTo<SerializationService>().AsSingle();
            container.BindInterfacesAndSelfTo<SessionService>().AsSingle();
        }
    }
}
