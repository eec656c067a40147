using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Factories
{
    /// <summary>
    /// Picks the factory for a view model by its type; the factory of the nearest base type wins
    /// when there is none for the type itself.
    /// </summary>
    public class GameObjectFactoryService : IGameObjectFactoryService, IGameObjectLoadingService
    {
        private readonly List<IGameObjectFactory> m_factories = new List<IGameObjectFactory>();

        public void Register(IGameObjectFactory factory)
        {
            m_factories.RemoveAll(f => f.ViewModelType == factory.ViewModelType);
            m_factories.Add(factory);
        }

        public GameObject Create(IItemViewModel viewModel, Transform parent)
        {
            for (var type = viewModel.GetType(); type != null; type = type.BaseType)
            {
                var factory = m_factories.FirstOrDefault(f => f.ViewModelType == type);
                if (factory != null)
                {
                    return factory.Create(viewModel, parent);
                }
            }

            return null;
        }
    }
}
