using System;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.Factories
{
    /// <summary>
    /// Makes the view model of an item, by the view-model type registered for its item type.
    /// </summary>
    public interface IItemViewModelFactoryService
    {
        void Register(Type itemType, Type viewModelType);

        /// <summary>
        /// The new view model, or null when no view model is registered for this kind of item.
        /// </summary>
        IItemViewModel Create(Item item);
    }
}
