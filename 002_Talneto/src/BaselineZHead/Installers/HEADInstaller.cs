using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.HEAD.Systems.ControllerInput;
using Talneto.BaselineZ.HEAD.WorldTransition;
using Talneto.BaselineZ.Platform.Systems.MenuPanels;
using Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel;
using Talneto.BaselineZ.Platform.HEAD.Microphone;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZHead.Scripts.Controllers;
using Talneto.BaselineZHead.Systems.BlackFade;
using Talneto.BaselineZHead.Systems.ProjectLoading;
using Talneto.BaselineZHead.Systems.UIAura.Scripts.Services;
using Talneto.BaselineZHead.Systems.XR.Scripts;
using Talneto.BaselineZPlatform.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.InputSystem;
using System.Linq;
using Talneto.BaselineZ.Platform.HEAD.Services;
using NaughtyAttributes;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Installers
{
    public class HEADInstaller : MonoInstaller
    {
        [Expandable] public ApplicationScriptables Scriptables;

        /// <summary>
        /// Scriptable objects are bound before the services so those services can have them
        /// injected.
        /// </summary>
        public override void InstallBindings()
        {
            // Bind all the ScriptableObjects in the Scriptables class to DI
            foreach (var scriptableObject in Scriptables.scriptableObjects.ToList().Where(s => s != null))
            {
                var type = scriptableObject.GetType();
                // Each asset is bound as its runtime type and as all its interfaces. Two assets of
                // the same type would both bind as a single for that type.
                Container.BindInterfacesAndSelfTo(type).FromInstance(scriptableObject).AsSingle().NonLazy();
            }


            InitSettingsService();


            // NonLazy makes each service be created when the container is built, even if nothing
            // asks for it.
            Container.BindInterfacesAndSelfTo<UIAuraService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ControllerService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ProjectListService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DemoMetaDataProviderService>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationService>().AsSingle();
            Container.BindInterfacesAndSelfTo<MenuPanelsService>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<BlackFadeService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PCXRService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ControllerInputService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MenusActiveOnHEADService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<XRManipulationService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InputService>().AsSingle();

            RegisterWorldTransitionServices();
            RegisterMicrophoneServices();
        }

        private void RegisterWorldTransitionServices()
        {
            Container.BindInterfacesAndSelfTo<WorldTransitionService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldTransitionResetGeoModelService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SpectatorModeService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ProjectLoadSpaceTransitionService>().AsSingle().NonLazy();
        }

        private void RegisterMicrophoneServices()
        {
            Container.BindInterfacesAndSelfTo<MicrophoneServiceOculus>().AsSingle().NonLazy();
        }


        /// <summary>
        /// The settings service is given the HEAD application type before it is bound, and that
        /// type is also bound by value for injection.
        /// </summary>
        private void InitSettingsService()
        {
            var settingsService = new SettingsService();
            settingsService.SetApplicationType(ApplicationType.HEAD);
            Container.Bind<ISettingsService>().FromInstance(settingsService).AsSingle().NonLazy();
            // ApplicationType is bound from the service's own getter, so both agree.
            Container.Bind<ApplicationType>().FromInstance(settingsService.GetApplicationType()).AsSingle().NonLazy();
            Container.Bind<ApplicationType>().FromInstance(settingsService.GetPlatformType()).WhenInjectedInto(typeof(XRManipulationService), typeof(HandTrackerController));
        }
        
    }
}
