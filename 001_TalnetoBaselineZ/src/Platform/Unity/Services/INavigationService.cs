using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Takes the user into a project.
    /// </summary>
    public interface INavigationService
    {
        void InitializeProject(ProjectModel project);
    }
}
