/*
 * Keeps one project open at a time: OpenProject first closes whatever is open, then builds the new
 * one synchronously within a single call, between the progress monitor's start and stop. The
 * project's scene objects sit under one root GameObject named after it, so closing destroys that
 * root and everything under it. IsClosingProject is true only inside the close sequence, where the
 * close handlers run, so code called from them can read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.Project;
using Talneto.BaselineZ.Platform.Unity.Serialization;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.ViewModelAdmin;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Platform.Unity.Services
{
    /// <summary>
    /// Opens a project: it becomes the selected and open project, the model is scaled to the items'
    /// bounds, each item gets its view model and game object under a new project collection in the
    /// 3D space, and the load handlers run. Closing runs the close handlers and removes it all.
    /// </summary>
    public class ProjectOpenAndCloseService : IProjectOpenAndCloseService
    {
        /// <summary>
        /// GameObject.Find finds only active objects by this name; when none is found, the project
        /// root stays at the scene root.
        /// </summary>
        private const string Space3DName = "Space3D";

        private readonly ProjectService m_projectService;
        private readonly IItemViewModelFactoryService m_viewModelFactory;
        private readonly IAdminViewModelContainer m_adminViewModelContainer;
        private readonly IScalingService m_scalingService;
        private readonly ProjectLoadAndCloseEventsService m_projectEvents;
        private readonly IProgressMonitorService m_progressMonitor;
        private readonly IProjectLoadingService m_projectLoading;
        private readonly IUserProjectPermissionsService m_permissions;
        private readonly ISerializationCloudService m_serializationCloudService;

        public ProjectOpenAndCloseService(ProjectService projectService, IItemViewModelFactoryService viewModelFactory, IScalingService scalingService,
            ProjectLoadAndCloseEventsService projectEvents, IProgressMonitorService progressMonitor, IProjectLoadingService projectLoading,
            IUserProjectPermissionsService permissions, ISerializationCloudService serializationCloudService, IAdminViewModelContainer adminViewModelContainer)
        {
            m_adminViewModelContainer = adminViewModelContainer;
            m_projectLoading = projectLoading;
            m_permissions = permissions;
            m_serializationCloudService = serializationCloudService;
            m_projectService = projectService;
            m_viewModelFactory = viewModelFactory;
            m_scalingService = scalingService;
            m_projectEvents = projectEvents;
            m_progressMonitor = progressMonitor;
        }

        public event Action OnProjectOpened;

        public event Action OnStartProjectClosing;

        /// <summary>
        /// Both conditions are read fresh each time; nothing is cached.
        /// </summary>
        public bool CanSaveProject => !m_projectLoading.IsLoading && m_permissions.CanSave();

        public bool IsClosingProject { get; private set; }

        public Task SaveProject()
        {
            return m_serializationCloudService.SaveProject();
        }

        public void OpenProject(ProjectModel project, IEnumerable<Item> items)
        {
            // With no project open, this only calls the null callback, which does nothing.
            CloseProject(null);
            m_progressMonitor.StartLoading();

            var itemList = items.ToList();
            // The box starts as a point at the first item's location, not the origin, so the
            // origin is not pulled in: items at x 10 and x 20 give bounds from 10 to 20, not 0 to
            // 20. With no items it is a point at the origin.
            var bounds = new Bounds(itemList.Count > 0 ? itemList[0].Location : Vector3.zero, Vector3.zero);
            itemList.ForEach(item => bounds.Encapsulate(item.Location));
            m_scalingService.FitToBounds(bounds);

            var root = new GameObject(project.Name);
            var space3D = GameObject.Find(Space3DName);
            if (space3D != null)
            {
                // Passing false keeps the root's local values, so it takes on Space3D's transform
                // instead of staying where it was in the world.
                root.transform.SetParent(space3D.transform, false);
            }

            m_projectService.SelectProject(project);
            var projectItem = new Talneto.BaselineZ.Platform.Core.Objects.Project(project.Id) { Name = project.Name };
            // The view model and collection are set up around an empty project item, and the items
            // are added only afterwards.
            m_projectService.SetOpenProject(new ProjectViewModel(projectItem, m_viewModelFactory, m_adminViewModelContainer), root.AddComponent<ProjectCollection>(), false);
            itemList.ForEach(projectItem.Add);

            // Load handlers run only after every item has been added; OnProjectOpened is raised
            // last, after loading stops.
            m_projectEvents.ProjectLoaded();
            m_progressMonitor.StopLoading();
            OnProjectOpened?.Invoke();
        }

        public void CloseProject(Action onClosed, bool setToCloud = false, bool setRoomToOnline = false)
        {
            if (m_projectService.Project != null)
            {
                // Raised before the flag is set and before the close handlers run, so its
                // listeners still see the project intact.
                OnStartProjectClosing?.Invoke();
                IsClosingProject = true;
                m_projectEvents.ProjectClosed();
                // Object.Destroy is deferred to the end of the frame, so the root still exists
                // while ClearOpenProject runs.
                UnityEngine.Object.Destroy(m_projectService.ProjectCollection.gameObject);
                m_projectService.ClearOpenProject();
                IsClosingProject = false;
            }

            // Runs whether or not a project was open, so a caller waiting on it is always called
            // back.
            onClosed?.Invoke();
        }
    }
}
