using System;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Project;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// The open project: its items, their view models and game objects, and the place in the scene
    /// that holds them.
    /// </summary>
    public interface IProjectService
    {
        event EventHandler<ViewModelEventArgs> ViewModelAdded;

        /// <summary>
        /// Raised when a view model has left the project, before its game object goes.
        /// </summary>
        event EventHandler<ViewModelEventArgs> ViewModelRemoving;

        event EventHandler<GameObjectSyncEventArgs> GameObjectAdded;

        /// <summary>
        /// Raised when a project opens or closes.
        /// </summary>
        event EventHandler<ProjectViewModelChanged> ProjectViewModelChanged;

        ProjectModel SelectedProject { get; }

        /// <summary>
        /// Where the selected project's data comes from.
        /// </summary>
        ImportType ImportType { get; }

        Talneto.BaselineZ.Platform.Core.Objects.Project Project { get; }

        IProjectViewModel ProjectViewModel { get; }

        IGameObjectLookUp GameObjectLookUp { get; }

        ProjectCollection ProjectCollection { get; }

        /// <summary>
        /// The shared space the projects and the other users are placed in, or null before the room
        /// is there.
        /// </summary>
        UnityEngine.GameObject Space3D { get; }

        /// <summary>
        /// Makes the project the selected one, which the project screens show.
        /// </summary>
        void SelectProject(ProjectModel project);

        bool IsCollaboration();

        string GetCollabRoomIdentifier(ProjectModel project);
    }
}
