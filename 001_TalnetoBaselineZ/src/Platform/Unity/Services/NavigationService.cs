/*
 * Opens a chosen project in a fixed order: the registered preload tasks finish first, then the
 * cloud's active project is set, the items are gathered and handed to the open-and-close service,
 * and last the before-end-load tasks run. A local demo's items come from its demo dataset.
 * Otherwise the items are read from the cloud repository by project id and wrapped in a
 * DemoDataset, so both sources are turned into items through CreateItems.
 */
using System.Linq;
using System.Threading;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Opens a project with its items: a local demo's come from its dataset; a cloud project's
    /// from the head commit in the cloud repository of the signed-in user, and it becomes the cloud's
    /// active project. The loading tasks run before and after the project opens.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly IProjectOpenAndCloseService m_projectOpenAndCloseService;
        private readonly IDemoMetaDataProviderService m_demoService;
        private readonly IBaselineZCloudService m_cloudService;
        private readonly IProjectLoadingService m_projectLoadingService;

        public NavigationService(IProjectOpenAndCloseService projectOpenAndCloseService, IDemoMetaDataProviderService demoService, IBaselineZCloudService cloudService,
            IProjectLoadingService projectLoadingService)
        {
            m_projectLoadingService = projectLoadingService;
            m_projectOpenAndCloseService = projectOpenAndCloseService;
            m_demoService = demoService;
            m_cloudService = cloudService;
        }

        public async void InitializeProject(ProjectModel project)
        {
            await m_projectLoadingService.RunPreloadTasks();
            var isLocal = project.ProjectType == ProjectType.LocalDemo;
            // A local demo sets the active cloud project to null; a cloud project becomes the
            // active one before its items are read.
            m_cloudService.Projects.SetActiveProject(isLocal ? null : project);
            var dataset = isLocal ? m_demoService.GetProjectData(project.Name) : null;
            // A local demo whose name has no demo data also ends up here and asks the repository
            // by its id; a null repository skips this step.
            if (dataset == null && m_cloudService.Projects.Repository != null)
            {
                dataset = new DemoDataset { Name = project.Name, Items = await m_cloudService.Projects.Repository.GetItems(project.Id, CancellationToken.None) };
            }

            // With no dataset the project still opens, empty, so the before-end-load tasks after
            // it still run.
            if (dataset == null)
            {
                DebugTools.LogError($"The items of project {project.Name} can only be read from the cloud repository, which needs a signed-in user.");
                m_projectOpenAndCloseService.OpenProject(project, Enumerable.Empty<Item>());
            }
            else
            {
                m_projectOpenAndCloseService.OpenProject(project, dataset.CreateItems());
            }

            await m_projectLoadingService.RunOnBeforeEndLoadTasks();
        }
    }
}
