using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;

namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The signed-in account of the cloud client.
    /// </summary>
    public interface ICloudAccount
    {
        AccountModel Current { get; }

        bool IsAdmin();
    }
}
