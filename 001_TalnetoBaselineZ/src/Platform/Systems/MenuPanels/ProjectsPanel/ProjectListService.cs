using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;

namespace Talneto.BaselineZ.Platform.Systems.MenuPanels.ProjectsPanel
{
    /// <summary>
    /// The list of projects the user can open: the local demo projects, most recently viewed first.
    /// </summary>
    public class ProjectListService
    {
        public IEnumerable<ProjectModel> GetProjects()
        {
            return DemoDatasets.All.Select(dataset => dataset.ToProjectModel()).OrderByDescending(project => project.LastViewedTime).ToList();
        }
    }
}
