using System;
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Factories
{
    /// <summary>
    /// Creates view models through the container, so their services are injected; the item is
    /// passed as the constructor's extra argument. An item type without a mapping uses the mapping
    /// of its nearest base type.
    /// </summary>
    public class ItemViewModelFactoryService : IItemViewModelFactoryService
    {
        private readonly DiContainer m_container;
        private readonly Dictionary<Type, Type> m_viewModelTypes = new Dictionary<Type, Type>();

        public ItemViewModelFactoryService(DiContainer container)
        {
            m_container = container;
        }

        /// <summary>
        /// A later mapping for the same item type replaces the earlier one.
        /// </summary>
        public void Register(Type itemType, Type viewModelType)
        {
            m_viewModelTypes[itemType] = viewModelType;
        }

        public IItemViewModel Create(Item item)
        {
            for (var type = item.GetType(); type != null; type = type.BaseType)
            {
                if (m_viewModelTypes.TryGetValue(type, out var viewModelType))
                {
                    return (IItemViewModel)m_container.Instantiate(viewModelType, new object[] { item });
                }
            }

            return null;
        }
    }
}
