using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Geology.Unity.Factories
{
    /// <summary>
    /// Makes the game object of a well core model.
    /// </summary>
    public class WellCoreItemFactory : PlaceholderFactory<WellCoreItem, GameObject>
    {
    }
}
