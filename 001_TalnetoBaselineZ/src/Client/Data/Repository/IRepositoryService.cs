using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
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
    }
}
