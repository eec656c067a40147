/*
 * Registers the AR app's dependencies in the Zenject container. It binds each settings asset in
 * Scriptables under its runtime type and interfaces, then a settings service fixed to
 * ARFOUNDATION. It then binds the services the project screens need. The two scene components come
 * from serialized fields, so the instances assigned in the inspector are the ones injected; the
 * other services are created by the container, one each.
 */
using System.Linq;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZPlatform.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.WebView;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Apps.GeologyApp.AR.Scripts
{
    /// <summary>
    /// Binds the AR app: its settings assets, the AR application type and the services of its
    /// project screens and its web view.
    /// </summary>
    public class ARInstaller : MonoInstaller
    {
        public ApplicationScriptables Scriptables;

        [SerializeField] private GeologyMenuNavigation m_menuNavigation;
        [SerializeField] private WebViewService m_webViewService;

        public override void InstallBindings()
        {
            // Empty slots in the asset list are skipped. Each remaining asset is bound by its
            // runtime type rather than the list's element type.
            foreach (var scriptableObject in Scriptables.scriptableObjects.Where(s => s != null))
            {
                Container.BindInterfacesAndSelfTo(scriptableObject.GetType()).FromInstance(scriptableObject).AsSingle().NonLazy();
            }

            var settingsService = new SettingsService();
            settingsService.SetApplicationType(ApplicationType.ARFOUNDATION);
            Container.Bind<ISettingsService>().FromInstance(settingsService).AsSingle().NonLazy();
            // The application type is read back from the settings service right after it is set.
            // Anything that injects ApplicationType therefore receives ARFOUNDATION.
            Container.Bind<ApplicationType>().FromInstance(settingsService.GetApplicationType()).AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<ProjectListService>().AsSingle();
            Container.BindInterfacesAndSelfTo<DemoMetaDataProviderService>().AsSingle();
            Container.BindInterfacesAndSelfTo<ProjectImageLoadingService>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationService>().AsSingle();
            // Unlike the services above, these two are not constructed by the container; the
            // scene's own components are bound, so their serialized references stay intact.
            Container.BindInterfacesAndSelfTo<GeologyMenuNavigation>().FromInstance(m_menuNavigation).AsSingle();
            Container.BindInterfacesAndSelfTo<WebViewService>().FromInstance(m_webViewService).AsSingle();
        }
    }
}
