/*
 * Tracks the selected project and, while a project is open, mirrors its view models as game
 * objects. SetOpenProject hooks the project view model's add and remove events. Each added view
 * model is offered to the game object factory under the project collection's transform and, when
 * an object is made, recorded in a map from view model to game object that the lookup methods
 * read. Removing a view model destroys its mapped object, and ClearOpenProject unhooks the events
 * and resets all open-project state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Unity.Commands.CommandDtos;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Factories;
using Talneto.BaselineZ.Platform.Unity.GameObjectComponents;
using Talneto.BaselineZ.Platform.Unity.Project;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// The selected project and, once opened, its items, their view models and the game objects made
    /// for them under the project's collection.
    /// </summary>
    public class ProjectService : IProjectService, IGameObjectLookUp, IGameObjectConnectionService
    {
        private readonly IGameObjectFactoryService m_gameObjectFactory;
        /// <summary>
        /// Holds one game object per view model; only view models the factory made an object for
        /// have an entry.
        /// </summary>
        private readonly Dictionary<IItemViewModel, GameObject> m_gameObjects = new Dictionary<IItemViewModel, GameObject>();
        private ProjectViewModel m_projectViewModel;

        public ProjectService(IGameObjectFactoryService gameObjectFactory)
        {
            m_gameObjectFactory = gameObjectFactory;
        }

        public event EventHandler<ViewModelEventArgs> ViewModelAdded;
        public event EventHandler<ViewModelEventArgs> ViewModelRemoving;
        public event EventHandler<GameObjectSyncEventArgs> GameObjectAdded;
        public event EventHandler<ProjectViewModelChanged> ProjectViewModelChanged;

        public ProjectModel SelectedProject { get; private set; }

        /// <summary>
        /// With no selected project the comparison is false, so the type is Cloud.
        /// </summary>
        public ImportType ImportType => SelectedProject?.ProjectType == ProjectType.LocalDemo ? ImportType.LocalFile : ImportType.Cloud;

        public Talneto.BaselineZ.Platform.Core.Objects.Project Project => m_projectViewModel?.Item;

        public IProjectViewModel ProjectViewModel => m_projectViewModel;

        public IGameObjectLookUp GameObjectLookUp => this;

        public ProjectCollection ProjectCollection { get; private set; }

        /// <summary>
        /// Searched by name on every read, so it is null whenever no active object named Space3D
        /// exists.
        /// </summary>
        public GameObject Space3D => GameObject.Find("Space3D");

        /// <summary>
        /// Whether the open project is shared with other users in a room.
        /// </summary>
        public bool IsCollaborationSession { get; private set; }

        public void SelectProject(ProjectModel project)
        {
            SelectedProject = project;
        }

        public bool IsCollaboration()
        {
            return IsCollaborationSession;
        }

        /// <summary>
        /// The shared room of a project is named after the project's id.
        /// </summary>
        public string GetCollabRoomIdentifier(ProjectModel project)
        {
            return project.Id;
        }

        public Task<GameObject> GetGameObjectWithViewModelAsync(IItemViewModel itemViewModel)
        {
            // Completes at once, with null for a null view model or for one that has no game
            // object.
            return Task.FromResult(itemViewModel != null && m_gameObjects.TryGetValue(itemViewModel, out var gameObject) ? gameObject : null);
        }

        /// <summary>
        /// The game objects made for the item of that id.
        /// </summary>
        public bool TryGetGameObjects(string itemId, out IEnumerable<GameObject> gameObjects)
        {
            // Scans every entry, since the map is keyed by view model and not by item id; when
            // nothing matches, the copied list is empty and the result is false.
            gameObjects = m_gameObjects.Where(pair => pair.Key.Item.ItemId.Id == itemId).Select(pair => pair.Value).ToList();
            return gameObjects.Any();
        }

        /// <summary>
        /// Makes the project the open one; every item added to it from now on gets a view model and,
        /// where a factory makes its kind, a game object under the collection.
        /// </summary>
        public void SetOpenProject(ProjectViewModel projectViewModel, ProjectCollection collection, bool collaboration)
        {
            m_projectViewModel = projectViewModel;
            ProjectCollection = collection;
            IsCollaborationSession = collaboration;
            // These handlers stay attached until ClearOpenProject removes them.
            projectViewModel.ViewModelAdded += OnViewModelAdded;
            projectViewModel.ViewModelRemoved += OnViewModelRemoved;
            ProjectViewModelChanged?.Invoke(this, new ProjectViewModelChanged(projectViewModel));
        }

        public void ClearOpenProject()
        {
            if (m_projectViewModel != null)
            {
                m_projectViewModel.ViewModelAdded -= OnViewModelAdded;
                m_projectViewModel.ViewModelRemoved -= OnViewModelRemoved;
            }

            m_projectViewModel = null;
            SelectedProject = null;
            ProjectCollection = null;
            IsCollaborationSession = false;
            // Empties the lookup only; this method destroys no game object.
            m_gameObjects.Clear();
            ProjectViewModelChanged?.Invoke(this, new ProjectViewModelChanged(null));
        }

        private void OnViewModelAdded(IItemViewModel viewModel)
        {
            // Raised before the factory runs, so listeners see the view model while it has no game
            // object yet.
            ViewModelAdded?.Invoke(this, new ViewModelEventArgs(viewModel));
            var gameObject = m_gameObjectFactory.Create(viewModel, ProjectCollection.transform);
            // A null result means the factory makes nothing for this kind: the view model is not
            // tracked and GameObjectAdded is not raised.
            if (gameObject == null)
            {
                return;
            }

            m_gameObjects[viewModel] = gameObject;
            GameObjectAdded?.Invoke(this, new GameObjectSyncEventArgs(viewModel, gameObject));
        }

        private void OnViewModelRemoved(IItemViewModel viewModel)
        {
            // Raised before the object is removed, so listeners can still find it through the
            // lookup.
            ViewModelRemoving?.Invoke(this, new ViewModelEventArgs(viewModel));
            if (m_gameObjects.TryGetValue(viewModel, out var gameObject))
            {
                m_gameObjects.Remove(viewModel);
                // Unity destroys the object at the end of the current frame, after its map entry
                // is already gone.
                UnityEngine.Object.Destroy(gameObject);
            }
        }
    }
}
