using System.Linq;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Opens a project with its items: a local demo's come from its dataset; a cloud project's
    /// items need the cloud repository of a signed-in user.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly IProjectOpenAndCloseService m_projectOpenAndCloseService;
        private readonly IDemoMetaDataProviderService m_demoService;

        public NavigationService(IProjectOpenAndCloseService projectOpenAndCloseService, IDemoMetaDataProviderService demoService)
        {
            m_projectOpenAndCloseService = projectOpenAndCloseService;
            m_demoService = demoService;
        }

        public void InitializeProject(ProjectModel project)
        {
            var dataset = project.ProjectType == ProjectType.LocalDemo ? m_demoService.GetProjectData(project.Name) : null;
            if (dataset == null)
            {
                DebugTools.LogError($"The items of project {project.Name} can only be read from the cloud repository, which needs a signed-in user.");
                m_projectOpenAndCloseService.OpenProject(project, Enumerable.Empty<Item>());
                return;
            }

            m_projectOpenAndCloseService.OpenProject(project, dataset.CreateItems());
        }
    }
}
