/*
 * Binds the geology services into the Zenject container, most of them as non-lazy singletons. Each
 * one is bound under its own type and under every interface it implements. After binding, it
 * resolves the project-event, serialization and session services. It then hands each of them every
 * bound implementation of the matching handler interface. Next it instantiates
 * GeologyServiceInjection and registers the per-object-type GameObject factories and view-model
 * mappings. InstallerExtensions is a separate static registry of extra binding actions, keyed by
 * installer type, which installers replay through Install.
 */
using Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Tools;
using Assets.Talneto.BaselineZPlatform.Geology.Unity.Services;
using Assets.Talneto.BaselineZPlatform.Platform.Unity.Serialization;
using Talneto.BaselineZ.Geology.Core.Services;
using Talneto.BaselineZ.Geology.Unity.Application;
using Talneto.BaselineZ.Geology.Unity.Services;
using Talneto.BaselineZ.Geology.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Application;
using Talneto.BaselineZ.Platform.Unity.Serialization;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Application
{
    using Controllers;
    using Talneto.BaselineZ.Platform.Core.Objects;
    using Factories;
    using Geology.Core.Objects;
    using Geology.Unity.Configurations;
    using Geology.Unity.Factories;
    using Geology.Unity.Viewer.ViewModels;
    using Talneto.BaselineZ.Platform.Unity.InformationPoints;
    using Serialization;
    using Zenject;

    /// <summary>
    /// Binds the services needed by the Geology library.
    /// </summary>
    public class GeologyInstaller : MonoInstaller
    {
        [SerializeField] private GeologyLoadConfiguration geologyLoadConfiguration;


        public override void InstallBindings()
        {
            // OnInstantiated fills the model-to-view-model table right after the singleton is
            // created and injected. Because the binding is NonLazy, the table is filled when the
            // container starts, before other code can request the service.
            Container.BindInterfacesAndSelfTo<ItemViewModelFactoryService>()
                     .AsSingle().OnInstantiated((InjectContext context, object itemViewModelFactoryService) =>
                     {
                             InitItemViewModelFactoryService((IItemViewModelFactoryService)itemViewModelFactoryService);
                     })
                     .NonLazy();

            Container.BindInterfacesAndSelfTo<MenuService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PropertyService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DisplayService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CoresDisplayService>().AsSingle().NonLazy();

            // Binds the inspector-supplied instance itself instead of letting the container
            // construct one.
            Container.BindInterfacesAndSelfTo<GeologyLoadConfiguration>().FromInstance(geologyLoadConfiguration).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GeologyResourcesService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ImportService>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<WellCalculationService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SeismicSliceService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WellPlanningController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InterpretationController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AntiCollisionController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WellDLSController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GeoTargetModelingController>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<LegendService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<RayTipToolsService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ClippingToolService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WellCoreLabelCollisionService>().AsSingle().NonLazy();
            // Each Create call instantiates the configured prefab and returns its
            // WellCoreLabelCollectionHelper component.
            Container.BindFactory<Geology.Unity.Viewer.Label.WellCoreLabelCollectionHelper, Geology.Unity.Viewer.Label.WellCoreLabelCollectionHelper.Factory>().FromComponentInNewPrefab(geologyLoadConfiguration.WellCoreLabelCollectionPrefab);

            Container.BindInterfacesAndSelfTo<ButtonService>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<ConceptModelingService>().AsSingle().NonLazy();


            Container.BindInterfacesAndSelfTo<GameObjectFactoryService>().AsSingle();
            Container.BindInterfacesAndSelfTo<TrimeshObjectFactory>().AsSingle();

            #region Colors
            Container.BindInterfacesAndSelfTo<ColorSetService>().AsSingle().NonLazy();
            #endregion

            // Resolving here forces these services to be built during installation, so they must
            // already be bound in this container or a parent. ResolveAll collects every binding of
            // the handler interface, including services bound above through
            // BindInterfacesAndSelfTo.
            Container.Resolve<IProjectLoadAndCloseEventsService>().InitializeServices(Container.ResolveAll<IProjectHandler>());
            // The serialization service is initialised twice, once with the generic handlers and
            // once with the JSON handlers.
            Container.Resolve<ISerializationService>().InitializeServices(Container.ResolveAll<ISerializationHandler>());
            Container.Resolve<ISerializationService>().InitializeServices(Container.ResolveAll<IJSonSerializationHandler>());
            // The session service gets the generic serialization handlers and then the Photon
            // handlers.
            Container.Resolve<ISessionService>().InitializeServices(Container.ResolveAll<ISerializationHandler>());
            Container.Resolve<ISessionService>().InitializeServices(Container.ResolveAll<IPhotonSerializationHandler>());
            
            // Instantiate builds and injects the object without adding it to the container, so
            // nothing else can resolve it from here.
            Container.Instantiate<GeologyServiceInjection>();

            // Runs last, so every binding above is available to the factories created inside.
            InitGameObjectFactoryService(Container.Resolve<GameObjectFactoryService>());
        }

        /// <summary>
        /// Each factory is created through the container, so its own dependencies are injected, and
        /// is then handed to the factory service. The factories themselves are not bound and can
        /// only be reached through that service.
        /// </summary>
        private void InitGameObjectFactoryService(IGameObjectFactoryService gameObjectFactoryService)
        {
            gameObjectFactoryService.Register(Container.Instantiate<FaultGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<HorizonGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<GenericSurfaceGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<SeismicGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<TopSetGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<WellBoreGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<LogSetGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<LogGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<CoreSetGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<CoreGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<TargetGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<AntiCollisionPlaneGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<Grid3DGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<InformationPointGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<AreaGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<GeoRefImageGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<GeoTargetGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<SeismicLine2DGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<MicroSeismicGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<CrossSectionGameObjectFactory>());
            gameObjectFactoryService.Register(Container.Instantiate<BoundaryGameObjectFactory>());
        }

        /// <summary>
        /// Maps each geology model type to the view-model type the factory service should use for
        /// it. It is called only from the OnInstantiated callback above.
        /// </summary>
        private void InitItemViewModelFactoryService(IItemViewModelFactoryService itemViewModelFactoryService)
        {
            itemViewModelFactoryService.Register(typeof(Horizon), typeof(HorizonViewModel));
            itemViewModelFactoryService.Register(typeof(Fault), typeof(FaultViewModel));
            itemViewModelFactoryService.Register(typeof(GenericSurface), typeof(GenericSurfaceViewModel));
            itemViewModelFactoryService.Register(typeof(WellBore), typeof(WellBoreViewModel));
            itemViewModelFactoryService.Register(typeof(LogSet), typeof(LogSetViewModel));
            itemViewModelFactoryService.Register(typeof(Log), typeof(LogViewModel));
            itemViewModelFactoryService.Register(typeof(CoreSet), typeof(CoreSetViewModel));
            itemViewModelFactoryService.Register(typeof(Core), typeof(CoreViewModel));
            itemViewModelFactoryService.Register(typeof(Seismic), typeof(SeismicViewModel));
            itemViewModelFactoryService.Register(typeof(TopSet), typeof(TopSetViewModel));
            itemViewModelFactoryService.Register(typeof(Top), typeof(TopViewModel));
            itemViewModelFactoryService.Register(typeof(Target), typeof(TargetViewModel));
            itemViewModelFactoryService.Register(typeof(Property), typeof(PropertyViewModel));
            itemViewModelFactoryService.Register(typeof(AntiCollisionPlane), typeof(AntiCollisionPlaneViewModel));
            itemViewModelFactoryService.Register(typeof(Grid3D), typeof(Grid3DViewModel));
            itemViewModelFactoryService.Register(typeof(InformationPoint), typeof(InformationPointViewModel));
            itemViewModelFactoryService.Register(typeof(Area), typeof(AreaViewModel));
            itemViewModelFactoryService.Register(typeof(GeoRefImage), typeof(GeoRefImageViewModel));
            itemViewModelFactoryService.Register(typeof(GeoTarget), typeof(GeoTargetViewModel));
            itemViewModelFactoryService.Register(typeof(SeismicLine2D), typeof(SeismicLine2DViewModel)); 
            itemViewModelFactoryService.Register(typeof(MicroSeismic), typeof(MicroSeismicViewModel));
            itemViewModelFactoryService.Register(typeof(CrossSection), typeof(CrossSectionViewModel));
            itemViewModelFactoryService.Register(typeof(Boundary), typeof(BoundaryViewModel));


            // Besides the geology objects, tool items are mapped too: the well core table item and
            // the time-step animation item. The second is a type nested in its own view model.
            itemViewModelFactoryService.Register(typeof(Geology.MRTK.Tools.WellCoreTableItem), typeof(Geology.MRTK.Tools.WellCoreTableViewModel));
            
            itemViewModelFactoryService.Register(typeof(TimeStepAnimationToolViewModel.TimeStepAnimationToolItem), typeof(TimeStepAnimationToolViewModel));
        }
    }

    /// <summary>
    /// Extensions for zenject <see cref="IInstaller"/>.
    /// </summary>
    public static class InstallerExtensions
    {
        /// <summary>
        /// Maps an installer type to the binding actions registered for it. The table is static, so
        /// it persists across scenes and containers.
        /// </summary>
        private static readonly Dictionary<System.Type, List<System.Action<DiContainer>>> s_installers = new Dictionary<System.Type, List<System.Action<DiContainer>>>();

        /// <summary>
        /// Register an installer.
        /// </summary>
        /// <typeparam name="TInstaller">Installer type.</typeparam>
        /// <param name="installBindings">Install action.</param>
        public static void Register<TInstaller>(System.Action<DiContainer> installBindings)
            where TInstaller : IInstaller
        {
            // The list for an installer type is created on first registration.
            if (s_installers.TryGetValue(typeof(TInstaller), out var installers) == false)
            {
                installers = new List<System.Action<DiContainer>>();
                s_installers.Add(typeof(TInstaller), installers);
            }

            // Re-registering the same delegate is ignored, so repeated setup code does not bind
            // things twice.
            if (installers.Contains(installBindings) == false)
            {
                installers.Add(installBindings);
            }
        }

        /// <summary>
        /// Install registered installers.
        /// </summary>
        /// <typeparam name="TInstaller">Installer type.</typeparam>
        /// <param name="container">Injecting container.</param>
        public static void Install<TInstaller>(DiContainer container)
            where TInstaller : IInstaller
        {
            // If nothing is registered for the installer type, this does nothing. Otherwise the
            // actions run in registration order against the given container, and actions
            // registered afterwards do not reach a container that has already been installed.
            if (s_installers.TryGetValue(typeof(TInstaller), out var installers) == true)
            {
                foreach (var installer in installers)
                {
                    installer.Invoke(container);
                }
            }
        }
    }
}
