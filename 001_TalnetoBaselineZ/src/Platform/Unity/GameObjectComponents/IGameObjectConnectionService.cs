using System.Collections.Generic;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.GameObjectComponents
{
    /// <summary>
    /// Knows the game objects shown for each item id.
    /// </summary>
    public interface IGameObjectConnectionService
    {
        bool TryGetGameObjects(string itemId, out IEnumerable<GameObject> gameObjects);
    }
}
