/*
 * Keeps a list of Zenject DiContainers behind a lazily created static instance and answers lookups
 * across all of them. The caller adds and removes containers. A lookup for one service uses the
 * last container in the list that has a binding, while the bulk calls walk every container in list
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Talneto.BaselineZ.Platform.Core.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;

using Zenject;

namespace Talneto.BaselineZ.Platform.Core.Services
{
    public class ServiceContainer : IServiceContainer
    {
        private static ServiceContainer m_instance;

        [Obsolete("Use zenject instead")]
        public static ServiceContainer Instance => m_instance ?? (m_instance = new ServiceContainer());

        [Obsolete("Use zenject instead")]
        public List<T> GetServicesOfType<T>()
        {
            // Distinct drops an instance that appears in more than one container, so each object
            // is listed once.
            return containers.SelectMany(c => c.ResolveAll<T>()).Distinct().ToList();
        }

        public void AddContainer(DiContainer container)
        {
            containers.Add(container);
        }

        public void RemoveContainer(DiContainer container)
        {
            containers.Remove(container);
        }

        [Obsolete("Use zenject instead")]
        public bool HasService<T>()
        {
            return containers.Any(c => c.HasBinding<T>());
        }

        [Obsolete("Use zenject instead")]
        public T GetService<T>()
        {
            // If containers A and then B are added and both bind T, B's instance is returned. With
            // no binding the result is default(T), which is null for reference types.
            return containers.Any(c => c.HasBinding<T>()) ? containers.Last(c => c.HasBinding<T>()).Resolve<T>() : default(T);
        }

        [Obsolete("Use zenject instead")]
        public object GetService(Type type)
        {
            return containers.Any(c => c.HasBinding(type)) ? containers.Last(c => c.HasBinding(type)).Resolve(type) : null;
        }


        /// <summary>
        /// Distinct applies only within one container. Each Reset runs in its own try block, so a
        /// failing service is logged and the rest are still reset.
        /// </summary>
        public void ResetServices()
        {
            foreach (var diContainer in containers)
            {
                foreach (var service in diContainer.ResolveAll<IService>().Distinct())
                {
                    try
                    {
                        service.Reset();
                    }
                    catch (Exception e)
                    {
                        DebugTools.LogError($"Exception when resetting service {service.GetType()}: {e.Message}");
                    }
                }
            }
        }

        private List<DiContainer> containers = new List<DiContainer>();

        public void ResetToDefaults()
        {
            foreach (var diContainer in containers)
            {
                foreach (var service in diContainer.ResolveAll<IDefaultable>().Distinct())
                {
                    service.ResetToDefaults();
                }
            }
        }
    }
}
