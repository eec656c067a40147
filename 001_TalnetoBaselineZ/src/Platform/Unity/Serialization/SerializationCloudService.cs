using System;
using System.Linq;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Serialization
{
    /// <summary>
    /// Saves the project's state to the cloud: its items as a new commit of the project in the
    /// repository.
    /// </summary>
    public class SerializationCloudService : ISerializationCloudService
    {
        private readonly IProjectService m_projectService;
        private readonly IBaselineZCloudService m_cloudService;

        public SerializationCloudService(IProjectService projectService, IBaselineZCloudService cloudService)
        {
            m_projectService = projectService;
            m_cloudService = cloudService;
        }

        public event Action OnStartSaving;
        public event Action OnDoneSaving;

        /// <summary>
        /// Only an open cloud project of the signed-in account is saved.
        /// </summary>
        public async Task SaveProject()
        {
            var repository = m_cloudService.Projects.Repository;
            if (m_projectService.Project == null || repository == null || m_cloudService.Projects.ActiveProject == null)
            {
                return;
            }

            OnStartSaving?.Invoke();
            var items = m_projectService.Project.Items.Select(DemoItem.FromItem).ToList();
            await repository.Commit(m_projectService.SelectedProject.Id, $"Saved by {m_cloudService.Account.Current.Name}", items);
            OnDoneSaving?.Invoke();
        }
    }
}
