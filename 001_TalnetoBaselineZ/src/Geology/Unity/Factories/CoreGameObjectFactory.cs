/*
 * Adds a label to each core's game object on top of the base factory's wiring. The label prefab is
 * instantiated as a child of the core object and keyed by the core's item id. It shows the core's
 * name and its MD to EndMD range through the unit system service. It is then registered with the
 * collision service under the core's parent set. All four collaborators arrive through the
 * constructor.
 */
using Talneto.BaselineZ.Geology.Unity.Configurations;
using Talneto.BaselineZ.Geology.Unity.Services;
using Talneto.BaselineZ.Geology.Unity.Viewer.Label;
using Talneto.BaselineZ.Geology.Unity.Viewer.ViewModels;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a core with its label: the core's name and depths, and its info
    /// panel, which the collision service groups with the set's other labels.
    /// </summary>
    public class CoreGameObjectFactory : GameObjectFactory<CoreViewModel>
    {
        private readonly DiContainer m_container;
        private readonly GeologyLoadConfiguration m_configuration;
        private readonly IUnitSystemService m_unitSystemService;
        private readonly IWellCoreLabelCollisionService m_collisionService;

        public CoreGameObjectFactory(DiContainer container, GeologyLoadConfiguration configuration, IUnitSystemService unitSystemService, IWellCoreLabelCollisionService collisionService)
        {
            m_container = container;
            m_configuration = configuration;
            m_unitSystemService = unitSystemService;
            m_collisionService = collisionService;
        }

        protected override void Connect(GameObject gameObject, CoreViewModel viewModel)
        {
            // Keeps the base view model connection, so the label is an addition to it and not a
            // replacement.
            base.Connect(gameObject, viewModel);
            var core = viewModel.Item;
            // Instantiating through the container lets Zenject inject the label's own
            // dependencies, and parenting to the core object keeps the label with it.
            var label = m_container.InstantiatePrefabForComponent<WellCoreLabelHelper>(m_configuration.WellCoreLabelPrefab, gameObject.transform);
            label.Key = core.ItemId;
            label.HeaderText.text = core.Name;
            label.LabelInfo.Core = core;
            label.Initialize(m_unitSystemService, core.MD, core.EndMD);
            // Keyed by the core's parent, so the labels of cores in one set are grouped together.
            m_collisionService.AddLabel(core.Parent, label);
        }
    }
}
