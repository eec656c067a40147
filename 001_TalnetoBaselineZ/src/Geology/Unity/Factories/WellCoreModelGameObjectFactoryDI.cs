using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a well core model, named after the core.
    /// </summary>
    public class WellCoreModelGameObjectFactoryDI : IFactory<WellCoreItem, GameObject>
    {
        public GameObject Create(WellCoreItem item)
        {
            return new GameObject(item.Name ?? item.ItemId);
        }
    }
}
