using Talneto.BaselineZ.Client.Data.Repository;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;
using Talneto.BaselineZ.Platform.Core.Cloud.Projects;

namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The client of the cloud. Until an account signs in there is no account, licence or active
    /// project.
    /// </summary>
    public class BaselineZCloudService : IBaselineZCloudService
    {
        public BaselineZServer ConnectedServer { get; private set; }

        public ICloudAccount Account { get; } = new CloudAccount();

        public ICloudProjects Projects { get; } = new CloudProjects();

        private class CloudAccount : ICloudAccount
        {
            public AccountModel Current { get; set; }

            public LicenseModel License { get; set; }

            public bool IsAdmin()
            {
                return false;
            }
        }

        private class CloudProjects : ICloudProjects
        {
            public ICloudProject ActiveProject { get; set; }

            public IRepositoryService Repository { get; set; }
        }
    }
}
