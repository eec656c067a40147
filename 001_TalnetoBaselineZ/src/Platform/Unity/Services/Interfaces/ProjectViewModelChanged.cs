using System;
using Talneto.BaselineZ.Platform.Unity.Controllers;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Names the project view model that is open now, or null when the project closed.
    /// </summary>
    public class ProjectViewModelChanged : EventArgs
    {
        public ProjectViewModelChanged(IProjectViewModel currentProjectViewModel)
        {
            CurrentProjectViewModel = currentProjectViewModel;
        }

        public IProjectViewModel CurrentProjectViewModel { get; }
    }
}
