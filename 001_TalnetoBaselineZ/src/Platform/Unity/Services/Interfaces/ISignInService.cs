using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Talneto.BaselineZ.Platform.Unity.Services.Models;
using Talneto.BaselineZ.Platform.Core.Cloud;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Signs users in on this device: the device remembers each account's session under a PIN.
    /// </summary>
    public interface ISignInService
    {
        /// <summary>
        /// Signs in to the server again with the session kept on this device.
        /// </summary>
        Task<SignInResult> Reconnect(BaselineZServer server);

        /// <summary>
        /// The accounts remembered on this device for the server, one record each, the most
        /// recently signed in first.
        /// </summary>
        IEnumerable<SignInRecord> GetDistinctDeviceSignInHistory(string serverUrl, int count);

        /// <summary>
        /// Remembers the signed-in account's new login on this device under the PIN.
        /// </summary>
        void StoreSignInWithPincode(string pincode);

        Task<SignInResult> RestoreSignInWithPincode(BaselineZServer server, string accountIdentifier, string pincode);

        /// <summary>
        /// Forgets the account on this device.
        /// </summary>
        void ClearDistinctDevice(SignInRecord signInRecord);

        /// <summary>
        /// Signs the account out and returns to the sign-in screen.
        /// </summary>
        void SignOut();
    }
}
