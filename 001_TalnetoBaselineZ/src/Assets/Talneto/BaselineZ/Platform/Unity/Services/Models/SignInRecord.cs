using System;

namespace Assets.Talneto.BaselineZ.Platform.Unity.Services.Models
{
    /// <summary>
    /// A sign-in of an account on a server: the cloud client keeps one for each new login, and the
    /// device keeps the account's session under a PIN once one is chosen.
    /// </summary>
    [Serializable]
    public class SignInRecord
    {
        public string AccountIdentifier { get; set; }

        public string AccountName { get; set; }

        /// <summary>
        /// The URL of the server signed in to.
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// The refresh token of the session.
        /// </summary>
        public string Token { get; set; }

        public string PincodeHash { get; set; }

        public int FailedPincodeAttempts { get; set; }

        public DateTime LastSignIn { get; set; }
    }
}
