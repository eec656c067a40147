using System;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Unity.Controllers;
using Talneto.BaselineZ.Platform.Unity.Project;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// The open project. Nothing is open until a project is selected and opened.
    /// </summary>
    public class ProjectService : IProjectService
    {
        public event EventHandler<ViewModelEventArgs> ViewModelAdded;
        public event EventHandler<GameObjectSyncEventArgs> GameObjectAdded;

        public ProjectModel SelectedProject { get; private set; }

        public Talneto.BaselineZ.Platform.Core.Objects.Project Project { get; private set; }

        public IProjectViewModel ProjectViewModel { get; private set; }

        public IGameObjectLookUp GameObjectLookUp { get; private set; }

        public ProjectCollection ProjectCollection { get; private set; }
    }
}
