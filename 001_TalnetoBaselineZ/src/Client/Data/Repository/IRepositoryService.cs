using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Talneto.BaselineZ.Geology.Demo;
using Talneto.BaselineZ.Platform.Core.Cloud.Repository;

namespace Talneto.BaselineZ.Client.Data.Repository
{
    /// <summary>
    /// The cloud repository of projects: their items and their history of changes.
    /// </summary>
    public interface IRepositoryService
    {
        Task<IEnumerable<RepositoryItemMetadata>> GetMetadata(string projectId, CancellationToken token);

        Task<RepositoryCommit> GetHeadCommit(string projectId, CancellationToken token);

        /// <summary>
        /// The commit before the given one, or null at the first commit.
        /// </summary>
        Task<RepositoryCommit> GetParentCommit(string projectId, RepositoryCommit commit, CancellationToken token);

        /// <summary>
        /// The items of the project's head commit, in the form of the demo data.
        /// </summary>
        Task<List<DemoItem>> GetItems(string projectId, CancellationToken token);

        /// <summary>
        /// Makes the items the project's new head commit.
        /// </summary>
        Task Commit(string projectId, string message, IEnumerable<DemoItem> items);
    }
}
