using System;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.Selection;
using Talneto.BaselineZ.Systems.Probe;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of one kind of view model: named after the item, placed at its
    /// location under the parent, with placeholder geometry (an empty mesh in a 10 cm box to point
    /// at), connected to the view model, read by the probe, selectable, grabbable where the app
    /// manipulates objects, and active when the view model is visible.
    /// </summary>
    public abstract class GameObjectFactory<TViewModel> : IGameObjectFactory where TViewModel : IItemViewModel
    {
        [Inject] private DiContainer m_container;
        [InjectOptional] private IManipulationService m_manipulationService;

        public Type ViewModelType => typeof(TViewModel);

        /// <summary>
        /// Whether the object sits under the object of the item's parent, as a log set under its well.
        /// </summary>
        protected virtual bool UnderParentObject => false;

        public GameObject Create(IItemViewModel viewModel, Transform parent)
        {
            var gameObject = new GameObject(viewModel.Item.Name ?? viewModel.Item.ItemId);
            gameObject.SetActive(false);
            gameObject.transform.SetParent(parent, false);
            if (viewModel is IGameObjectViewModel placed)
            {
                gameObject.transform.localPosition = placed.Location;
            }

            if (UnderParentObject && m_container.Resolve<IGameObjectConnectionService>().TryGetGameObjects(viewModel.Item.Parent?.ItemId, out var parents))
            {
                gameObject.transform.SetParent(parents.First().transform, true);
            }

            gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = viewModel.Item.GetType().Name };
            gameObject.AddComponent<MeshRenderer>();
            gameObject.AddComponent<ViewModelSelectable>();
            gameObject.AddComponent<ProbeHoverTarget>();
            gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
            Connect(gameObject, (TViewModel)viewModel);
            m_container.InjectGameObject(gameObject);
            foreach (var manipulator in m_manipulationService?.PrepareInteractable(gameObject) ?? new IObjectManipulator[0])
            {
                manipulator.AllowedManipulations = TransformFlags.Move | TransformFlags.Rotate | TransformFlags.Scale;
            }

            gameObject.SetActive(!(viewModel is IGameObjectViewModel shown) || shown.ActiveSelf);
            return gameObject;
        }

        protected virtual void Connect(GameObject gameObject, TViewModel viewModel)
        {
            gameObject.AddComponent<ViewModelConnection>().ViewModel = viewModel;
        }
    }
}
