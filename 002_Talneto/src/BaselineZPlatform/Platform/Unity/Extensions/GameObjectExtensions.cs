using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Extensions
{
    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            return gameObject.TryGetComponent(out T component) ? component : gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Finds the component on the object or its nearest parent that has one.
        /// </summary>
        public static bool TryGetParentComponent<T>(this GameObject gameObject, out T component) where T : Component
        {
            component = gameObject.GetComponentInParent<T>();
            return component != null;
        }
    }
}
