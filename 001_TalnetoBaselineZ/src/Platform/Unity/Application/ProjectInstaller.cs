/*
 * Installs the project-level bindings. It adds its container to the shared ServiceContainer, binds
 * two prefab-based factories, and binds the two tools assigned in the inspector. It registers the
 * time-step animation tool for project load and close events, then runs any extra binding actions
 * registered for ProjectInstaller. OnDestroy removes the container again, pairing with the add.
 */
using Assets.Talneto.BaselineZ.Platform.Unity.UIControl.Tools;
using Talneto.BaselineZ.Geology.MRTK.Tools;
using Talneto.BaselineZ.Geology.Unity.Factories;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Utils;
using System;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Application
{
    public class ProjectInstaller : MonoInstaller
    {
        [SerializeField] private WellCoreTableTool wellCoreTableTool;
        [SerializeField] private TimeStepAnimationTool m_timeAnimTool;

        public override void InstallBindings()
        {
            ServiceContainer.Instance.AddContainer(Container);

            #region Non-serialized services
            // Create takes a prefab and three further arguments, then returns the
            // WellCoreTableItemBehaviour produced by PrefabFactory.
            Container.BindFactory<UnityEngine.Object, GameObject, Collider, ScrollingCollectionSizeCalculator, WellCoreTableItemBehaviour, WellCoreTableItemBehaviour.Factory>().FromFactory<PrefabFactory<GameObject, Collider, ScrollingCollectionSizeCalculator, WellCoreTableItemBehaviour>>();
            // Turns a WellCoreItem into a GameObject through WellCoreModelGameObjectFactoryDI.
            Container.BindFactory<WellCoreItem, GameObject, WellCoreItemFactory>().FromFactory<WellCoreModelGameObjectFactoryDI>();
            #endregion

            #region Serialized services
            Container.BindInterfacesAndSelfTo<WellCoreTableTool>().FromInstance(wellCoreTableTool).AsSingle();
            Container.BindInterfacesAndSelfTo<TimeStepAnimationTool>().FromInstance(m_timeAnimTool).AsSingle();
            #endregion

            Container.Resolve<IProjectLoadAndCloseEventsService>().Register(Container.Resolve<TimeStepAnimationTool>());

            #region Additional services
            // Runs last, so actions registered through InstallerExtensions can use every binding
            // made above.
            InstallerExtensions.Install<ProjectInstaller>(Container);
            #endregion
        }

        public void OnDestroy()
        {
            ServiceContainer.Instance.RemoveContainer(Container);
        }
    }
}
