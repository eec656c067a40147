using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Opens a project with its items and closes it again.
    /// </summary>
    public interface IProjectOpenAndCloseService
    {
        event Action OnProjectOpened;

        /// <summary>
        /// Raised as the open project starts to close, before anything of it is removed.
        /// </summary>
        event Action OnStartProjectClosing;

        /// <summary>
        /// Whether the user may save the selected project now: not while it loads.
        /// </summary>
        bool CanSaveProject { get; }

        /// <summary>
        /// Whether the open project is being closed.
        /// </summary>
        bool IsClosingProject { get; }

        /// <summary>
        /// Saves the open project to the cloud.
        /// </summary>
        Task SaveProject();

        void OpenProject(ProjectModel project, IEnumerable<Item> items);

        /// <summary>
        /// Closes the open project, then calls onClosed.
        /// </summary>
        void CloseProject(Action onClosed, bool setToCloud = false, bool setRoomToOnline = false);
    }
}
