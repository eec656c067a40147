using System;
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Utils;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Keeps the project handlers and calls them, lowest callback index first, when a project has
    /// loaded or closes. A failing handler is logged and the rest still run.
    /// </summary>
    public class ProjectLoadAndCloseEventsService : IProjectLoadAndCloseEventsService
    {
        private readonly List<IProjectHandler> m_handlers = new List<IProjectHandler>();

        public void InitializeServices(IEnumerable<IProjectHandler> handlers)
        {
            foreach (var handler in handlers)
            {
                Register(handler);
            }
        }

        /// <summary>
        /// A handler registered twice is called once.
        /// </summary>
        public void Register(IProjectHandler handler)
        {
            if (handler != null && !m_handlers.Contains(handler))
            {
                m_handlers.Add(handler);
            }
        }

        public void UnRegister(IProjectHandler handler)
        {
            m_handlers.Remove(handler);
        }

        public void ProjectLoaded()
        {
            foreach (var handler in m_handlers.OfType<IProjectLoadHandler>().OrderBy(h => h.ProjectLoadCallbackIndex).ToList())
            {
                Call(handler.OnProjectLoad);
            }
        }

        public void ProjectClosed()
        {
            foreach (var handler in m_handlers.OfType<IProjectCloseHandler>().OrderBy(h => h.ProjectCloseCallbackIndex).ToList())
            {
                Call(handler.OnProjectClose);
            }
        }

        private static void Call(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                DebugTools.LogError(e);
            }
        }
    }
}
