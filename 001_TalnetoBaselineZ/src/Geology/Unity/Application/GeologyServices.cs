using Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization;
using Talneto.BaselineZ.Geology.Core.Commands.Dtos;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.MRTK.UIControl.PopUpPanels;
using Talneto.BaselineZ.Platform.MRTK.UIControl.PopUpPanels.Textures;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.InformationPoints;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Application
{
    /// <summary>
    /// The geology module: registers for the StartupInstaller the platform services that the
    /// GeologyInstaller's services and view models take, the information points and the well core
    /// pop-ups, and the command that creates an information point.
    /// </summary>
    public static class GeologyServices
    {
        public static void SetupServices()
        {
            InstallerExtensions.Register<StartupInstaller>(InstallServices);
            AppCommandRegistration.Register(RegisterHandlers, RegisterSerializers);
        }

        private static void InstallServices(DiContainer container)
        {
            container.BindInterfacesAndSelfTo<ScalingService>().AsSingle();
            container.BindInterfacesAndSelfTo<Control3DService>().AsSingle();
            container.BindInterfacesAndSelfTo<AdminViewModelRegistrationService>().AsSingle().NonLazy();
            container.BindInterfacesAndSelfTo<SerializationService>().AsSingle();
            container.BindInterfacesAndSelfTo<SessionService>().AsSingle();
            container.BindInterfacesAndSelfTo<InformationPointService>().AsSingle();
            container.BindInterfacesAndSelfTo<WellCorePopUpService>().AsSingle();
            container.Bind<WellCoreTextureFactory>().AsSingle();
            container.Bind<BZProjectFactory>().AsSingle();
            container.BindInterfacesAndSelfTo<CoreImageTextureHelperService>().AsSingle();
        }

        /// <summary>
        /// A created information point is spawned for every participant; the flag of a point made by
        /// a user is set on its view model once it is spawned.
        /// </summary>
        private static void RegisterHandlers(ICommandBus commandBus)
        {
            commandBus.RegisterHandler<InformationPointCreateCommandDto>(async command =>
            {
                var service = ServiceContainer.Instance.GetService<InformationPointService>();
                var point = await service.SpawnInformationPoint(command.ItemId, command.OwnerItemId, command.LocalPosition, command.Md);
                ((InformationPointViewModel)service.GetViewModelById(point.ItemId)).IsUserGenerated = command.IsUserGenerated;
            });
        }

        private static void RegisterSerializers(ICommandSerializationService serializationService)
        {
            serializationService.RegisterSerializer<InformationPointCreateCommandDto>(nameof(InformationPointCreateCommandDto));
        }
    }
}
