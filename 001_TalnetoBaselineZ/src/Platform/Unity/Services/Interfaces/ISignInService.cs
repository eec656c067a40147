using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Signs users in on this device.
    /// </summary>
    public interface ISignInService
    {
        /// <summary>
        /// Signs in to the server again with the session kept on this device.
        /// </summary>
        Task<SignInResult> Reconnect(BaselineZServer server);
    }
}
