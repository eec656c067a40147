using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud.Api.Models;

namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The signed-in account of the cloud client.
    /// </summary>
    public interface ICloudAccount
    {
        AccountModel Current { get; }

        /// <summary>
        /// The licence of the signed-in account, or null when nobody is signed in.
        /// </summary>
        LicenseModel License { get; }

        bool IsAdmin();

        /// <summary>
        /// The account's avatar, or null when nobody is signed in or the account has none.
        /// </summary>
        Task<AvatarModel> GetAvatar();
    }
}
