/*
 * Reports whether the open project holds any core set or core item, as an already completed task;
 * with no open project the answer is false.
 */
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Core.Objects;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    public class RepositoryItemExistCheckerService : IRepositoryItemExistCheckerService
    {
        private readonly IProjectService m_projectService;

        public RepositoryItemExistCheckerService(IProjectService projectService)
        {
            m_projectService = projectService;
        }

        public Task<bool> CoreExistInProject()
        {
            var project = m_projectService.Project;
            // The fully qualified name picks the Core type in Geology.Core.Objects.
            return Task.FromResult(project != null && project.Items.Any(item => item is CoreSet || item is global::Talneto.BaselineZ.Geology.Core.Objects.Core));
        }
    }
}
