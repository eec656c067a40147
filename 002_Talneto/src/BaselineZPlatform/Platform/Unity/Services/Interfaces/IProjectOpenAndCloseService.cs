using System;
using System.Collections.Generic;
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

        void OpenProject(ProjectModel project, IEnumerable<Item> items);

        /// <summary>
        /// Closes the open project, then calls onClosed.
        /// </summary>
        void CloseProject(Action onClosed, bool setToCloud = false, bool setRoomToOnline = false);
    }
}
