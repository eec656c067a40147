using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;

namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// The client of the cloud: the server connected to, the signed-in account and its projects.
    /// </summary>
    public interface IBaselineZCloudService
    {
        /// <summary>
        /// The server connected to, or null.
        /// </summary>
        BaselineZServer ConnectedServer { get; }

        /// <summary>
        /// Whether an account is signed in.
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Whether the connected server signs in by a code shown to the user, approved on another
        /// device, rather than by its login page.
        /// </summary>
        bool UseDeviceCodeFlow { get; }

        ICloudAccount Account { get; }

        ICloudProjects Projects { get; }

        Task<ConnectResult> ConnectToBaselineZ(BaselineZServer server);

        /// <summary>
        /// Signs a new account in on the connected server. getCode opens the server's login page
        /// and returns the code of its redirect to the app; with the device code flow it is not
        /// called, and the flow's message tells the user where to approve the code.
        /// </summary>
        Task<SignInResult> AuthorizationCodeLogin(Func<Uri, Task<string>> getCode, bool desktopBrowserFlow, CancellationToken token = default);

        bool TryGetDeviceCodeFlowMessage(out string message);

        Task<SignInResult> PincodeSignIn(string user, string pincode);

        /// <summary>
        /// Signs in again with the session of an earlier login.
        /// </summary>
        Task<SignInResult> RefreshLogin(string refreshToken);

        /// <summary>
        /// The new logins of this run, newest first.
        /// </summary>
        List<SignInRecord> GetLastLogins();

        void RemoveSpecificLogin(SignInRecord signInRecord);

        void SignOut();
    }
}
