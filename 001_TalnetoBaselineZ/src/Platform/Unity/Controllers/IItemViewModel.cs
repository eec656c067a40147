using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Core.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Controllers
{
    /// <summary>
    /// A view model that shows one item of the project.
    /// </summary>
    public interface IItemViewModel : IGameObjectViewModel
    {
        Item Item { get; }

        string Name => Item.Name;

        /// <summary>
        /// The connection component on the view model's game object, once there is one.
        /// </summary>
        bool TryGetViewModelConnection<T>(out T connection)
        {
            var gameObject = ServiceContainer.Instance.GetService<IProjectService>().GameObjectLookUp.GetGameObjectWithViewModelAsync(this).Result;
            connection = gameObject != null ? gameObject.GetComponent<T>() : default;
            return connection != null;
        }

        /// <summary>
        /// Tells the view model's listeners that its item has changed; a view model without
        /// listeners has nothing to tell.
        /// </summary>
        void OnItemChanged()
        {
        }
    }
}
