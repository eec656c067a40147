/*
 * Reads a project's metadata, commits and items from the cloud service over project-scoped API
 * paths, and posts new commits to it. GetMetadata and GetItems turn a null response into an empty
 * list, so callers can enumerate the result directly. GetHeadCommit hands back whatever the
 * service returns. History is walked from the head through repeated GetParentCommit calls. Commit
 * sends the message and the items together in one request body.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Core.Cloud.Repository;

namespace Talneto.BaselineZ.Client.Data.Repository
{
    /// <summary>
    /// The repository of the signed-in session of the cloud client.
    /// </summary>
    public class RepositoryService : IRepositoryService
    {
        private readonly BaselineZCloudService m_cloud;

        public RepositoryService(BaselineZCloudService cloud)
        {
            m_cloud = cloud;
        }

        public async Task<IEnumerable<RepositoryItemMetadata>> GetMetadata(string projectId, CancellationToken token)
        {
            return await m_cloud.Get<List<RepositoryItemMetadata>>($"/api/projects/{projectId}/metadata", token) ?? new List<RepositoryItemMetadata>();
        }

        public Task<RepositoryCommit> GetHeadCommit(string projectId, CancellationToken token)
        {
            return m_cloud.Get<RepositoryCommit>($"/api/projects/{projectId}/commits/head", token);
        }

        public Task<RepositoryCommit> GetParentCommit(string projectId, RepositoryCommit commit, CancellationToken token)
        {
            // A root commit has no ParentId, so this completes with null without making a request,
            // which is where a walk back through history stops.
            return commit.ParentId == null ? Task.FromResult<RepositoryCommit>(null) : m_cloud.Get<RepositoryCommit>($"/api/projects/{projectId}/commits/{commit.ParentId}", token);
        }

        public async Task<List<DemoItem>> GetItems(string projectId, CancellationToken token)
        {
            return await m_cloud.Get<List<DemoItem>>($"/api/projects/{projectId}/items", token) ?? new List<DemoItem>();
        }

        public Task Commit(string projectId, string message, IEnumerable<DemoItem> items)
        {
            return m_cloud.Post<object>($"/api/projects/{projectId}/commits", new { Message = message, Items = items });
        }
    }
}
