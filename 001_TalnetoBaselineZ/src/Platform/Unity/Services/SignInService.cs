using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// Signs users in on this device.
    /// </summary>
    public class SignInService : ISignInService
    {
        private readonly IBaselineZCloudService m_cloudService;

        public SignInService(IBaselineZCloudService cloudService)
        {
            m_cloudService = cloudService;
        }

        /// <summary>
        /// Only the server whose session this device keeps can be signed in to again.
        /// </summary>
        public Task<SignInResult> Reconnect(BaselineZServer server)
        {
            bool hasSession = server != null && server == m_cloudService.ConnectedServer && m_cloudService.Account.Current != null;
            return Task.FromResult(hasSession ? SignInResult.Success : SignInResult.SignInFailedNotAllowed);
        }
    }
}
