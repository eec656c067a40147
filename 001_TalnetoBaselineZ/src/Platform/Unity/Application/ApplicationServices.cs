/*
 * Wires the platform module into startup. SetupServices only passes callbacks: an installer to
 * StartupInstaller through InstallerExtensions, and a handler callback and a serializer callback
 * to AppCommandRegistration. The installer binds every platform service as a singleton, reachable
 * through its own type and its interfaces. A few bindings are NonLazy so they are built when the
 * container starts, not on first use. The command handlers look up their services through the
 * global ServiceContainer, and sign-out resets every service through that same container.
 */
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.CommandSystem;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Systems.ContextMenus;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Compass.Services;
using Talneto.BaselineZ.Platform.Unity.FirstTimeUser;
using Talneto.BaselineZ.Platform.Unity.Networking;
using Talneto.BaselineZ.Platform.Unity.Presentation.Scripts.Service;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Platform.Unity.Serialization;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Services.MovementService;
using Talneto.BaselineZ.Systems.Probe;
using Talneto.BaselineZ.Systems.Tooltip;
using Talneto.BaselineZPlatform.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.Colocation;
using Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Application
{
    /// <summary>
    /// The platform module: registers its services for the StartupInstaller and its commands for
    /// the command bus.
    /// </summary>
    public static class ApplicationServices
    {
        public static void SetupServices()
        {
            // Nothing is bound or registered here. The work happens only when these callbacks are
            // invoked with the DI container, the command bus and the serialization service.
            InstallerExtensions.Register<StartupInstaller>(InstallPlatformServices);
            AppCommandRegistration.Register(RegisterHandlers, RegisterSerializers);
        }

        /// <summary>
        /// Signs the application out: every service goes back to its starting state.
        /// </summary>
        public static void OnSignOut()
        {
            ServiceContainer.Instance.ResetServices();
        }

        /// <summary>
        /// Sign-out is synchronous. It is wrapped in a completed task for callers that expect
        /// something awaitable.
        /// </summary>
        public static Task OnSignOutAsync()
        {
            OnSignOut();
            return Task.CompletedTask;
        }

        private static void InstallPlatformServices(DiContainer container)
        {
            // The container does not create this service. The method returns the existing static
            // instance, and AsSingle keeps that single instance for every request.
            container.Bind<IUnityThreadHelperService>().FromMethod(_ => UnityThreadHelperService.Instance).AsSingle();

            // With BindInterfacesAndSelfTo and AsSingle, a request for the class and a request for
            // any interface it implements get the same instance.
            container.BindInterfacesAndSelfTo<CommandSerializationService>().AsSingle();
            container.BindInterfacesAndSelfTo<CommandBus>().AsSingle();
            container.BindInterfacesAndSelfTo<CommandStackService>().AsSingle();
            container.BindInterfacesAndSelfTo<ItemChangeService>().AsSingle();
            container.BindInterfacesAndSelfTo<GenericCommandDataService>().AsSingle();
            container.BindInterfacesAndSelfTo<ProjectLoadAndCloseEventsService>().AsSingle();

            container.BindInterfacesAndSelfTo<BaselineZCloudService>().AsSingle();
            container.BindInterfacesAndSelfTo<LicenseRightsService>().AsSingle();
            container.BindInterfacesAndSelfTo<SignInService>().AsSingle();
            container.BindInterfacesAndSelfTo<StartUpService>().AsSingle();
            container.BindInterfacesAndSelfTo<FirstTimeUserService>().AsSingle();
            container.BindInterfacesAndSelfTo<CollaborationService>().AsSingle();
            container.BindInterfacesAndSelfTo<PresentationSetupService>().AsSingle();
            container.BindInterfacesAndSelfTo<PresentationImageService>().AsSingle();
            container.BindInterfacesAndSelfTo<PresentationAudioService>().AsSingle();
            container.BindInterfacesAndSelfTo<SerializationCloudService>().AsSingle();
            container.BindInterfacesAndSelfTo<LoadingPermissionService>().AsSingle();

            container.BindInterfacesAndSelfTo<DeviceSettingsService>().AsSingle();
            container.BindInterfacesAndSelfTo<PhotonConnectionService>().AsSingle();
            // PhotonLobby is a component, so the container puts it on a new GameObject. NonLazy
            // builds it as soon as the container is initialized rather than when something first
            // asks for it.
            container.BindInterfacesAndSelfTo<PhotonLobby>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            container.BindInterfacesAndSelfTo<PlayerService>().AsSingle();
            container.BindInterfacesAndSelfTo<UIBlockService>().AsSingle();
            container.BindInterfacesAndSelfTo<CrossSectionUpdateService>().AsSingle();

            container.BindInterfacesAndSelfTo<ProjectService>().AsSingle();
            container.BindInterfacesAndSelfTo<ProjectContentService>().AsSingle();
            container.BindInterfacesAndSelfTo<ProjectOpenAndCloseService>().AsSingle();
            container.BindInterfacesAndSelfTo<SelectHoverService>().AsSingle();
            container.BindInterfacesAndSelfTo<ContextMenuRequestService>().AsSingle();
            // Builds a factory that takes a prefab as a UnityEngine.Object, instantiates it with
            // container injection and returns its ContextMenuBase component.
            container.BindFactory<UnityEngine.Object, ContextMenuBase, ContextMenuBase.Factory>().FromFactory<PrefabFactory<ContextMenuBase>>();
            container.BindInterfacesAndSelfTo<PlacementService>().AsSingle();
            // NonLazy, like ViewModelResetService below, so the service exists and can react from
            // startup even if nothing injects it.
            container.BindInterfacesAndSelfTo<ProgressMonitorService>().AsSingle().NonLazy();
            container.BindInterfacesAndSelfTo<UnitSystemService>().AsSingle();
            container.BindInterfacesAndSelfTo<ToolService>().AsSingle();
            container.BindInterfacesAndSelfTo<PointerService>().AsSingle();
            container.BindInterfacesAndSelfTo<MovementService>().AsSingle();
            container.BindInterfacesAndSelfTo<DebugService>().AsSingle();
            container.BindInterfacesAndSelfTo<ViewModelResetService>().AsSingle().NonLazy();
            container.BindInterfacesAndSelfTo<UserProjectPermissionsService>().AsSingle();
            container.BindInterfacesAndSelfTo<ProjectLoadingService>().AsSingle();
            container.BindInterfacesAndSelfTo<RepositoryItemExistCheckerService>().AsSingle();
            container.BindInterfacesAndSelfTo<CompassService>().AsSingle();
            container.BindInterfacesAndSelfTo<TeleportationService>().AsSingle();
            container.BindInterfacesAndSelfTo<ColocationService>().AsSingle();
            container.BindInterfacesAndSelfTo<ProbeService>().AsSingle();
            container.BindInterfacesAndSelfTo<TooltipService>().AsSingle();
        }

        /// <summary>
        /// Generic data commands reach the generic command data service; item changes and admin
        /// visibility reach the open project.
        /// </summary>
        private static void RegisterHandlers(ICommandBus commandBus)
        {
            // The service is resolved from ServiceContainer each time a command arrives, not at
            // registration, so each command uses whatever instance the container holds at that
            // moment.
            commandBus.RegisterHandler<ItemsChangeCommandDto>(command =>
            {
                ServiceContainer.Instance.GetService<ItemChangeService>().Apply(command);
                // The handler's work is synchronous, and a completed task fits the bus's
                // Task-returning handler signature.
                return Task.CompletedTask;
            });
            commandBus.RegisterHandler<DataValueCommandDto>(command =>
            {
                ServiceContainer.Instance.GetService<GenericCommandDataService>().OnGetData(command);
                return Task.CompletedTask;
            });
        }

        private static void RegisterSerializers(ICommandSerializationService serializationService)
        {
            // Each DTO is registered under its class name via nameof, so renaming a DTO class
            // changes the name it is registered under.
            serializationService.RegisterSerializer<DataValueCommandDto>(nameof(DataValueCommandDto));
            serializationService.RegisterSerializer<ItemsChangeCommandDto>(nameof(ItemsChangeCommandDto));
            serializationService.RegisterSerializer<AdminVisibleCommandDto>(nameof(AdminVisibleCommandDto));
        }
    }
}
