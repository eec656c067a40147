using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Factories
{
    /// <summary>
    /// Makes the game object of any view model through the factory registered for its kind.
    /// </summary>
    public interface IGameObjectFactoryService
    {
        void Register(IGameObjectFactory factory);

        /// <summary>
        /// The new game object, or null when no factory makes this kind of view model.
        /// </summary>
        GameObject Create(IItemViewModel viewModel, Transform parent);
    }
}
