using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.Platform.Unity.Factories
{
    /// <summary>
    /// Makes objects and components whose scripts get the services of the container.
    /// </summary>
    public class BZProjectFactory
    {
        private readonly DiContainer m_container;

        public BZProjectFactory(DiContainer container)
        {
            m_container = container;
        }

        public GameObject Create(GameObject prefab)
        {
            return m_container.InstantiatePrefab(prefab);
        }

        public T AddComponent<T>(GameObject gameObject, object[] args) where T : Component
        {
            return m_container.InstantiateComponent<T>(gameObject, args);
        }
    }
}
