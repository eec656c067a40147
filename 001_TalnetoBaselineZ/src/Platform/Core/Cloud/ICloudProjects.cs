using System.Collections.Generic;
using Talneto.BaselineZ.Client.Data.Repository;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects;

namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The projects of the cloud client; ActiveProject is the one opened, or null.
    /// </summary>
    public interface ICloudProjects
    {
        ICloudProject ActiveProject { get; }

        /// <summary>
        /// The repository of the signed-in user's projects, or null while nobody is signed in.
        /// </summary>
        IRepositoryService Repository { get; }

        /// <summary>
        /// The signed-in account's projects, as the server listed them at sign-in.
        /// </summary>
        IReadOnlyList<ProjectModel> List { get; }

        /// <summary>
        /// Makes the project the active one; null for none, as for a local project.
        /// </summary>
        void SetActiveProject(ProjectModel project);
    }
}
