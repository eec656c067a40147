using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;

namespace Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel
{
    /// <summary>
    /// The list of projects the user can open: the local demo projects and the signed-in account's
    /// cloud projects, most recently viewed first.
    /// </summary>
    public class ProjectListService
    {
        private readonly IBaselineZCloudService m_cloudService;

        public ProjectListService(IBaselineZCloudService cloudService)
        {
            m_cloudService = cloudService;
        }

        public IEnumerable<ProjectModel> GetProjects()
        {
            return DemoDatasets.All.Select(dataset => dataset.ToProjectModel()).Concat(m_cloudService.Projects.List)
                .OrderByDescending(project => project.LastViewedTime).ToList();
        }
    }
}
