using System;
using Talneto.BaselineZ.Platform.Core.Cloud;

namespace Talneto.BaselineZPlatform.Platform.Unity.SignIn
{
    /// <summary>
    /// The session to restore at the next start: the server and the account signed in to.
    /// </summary>
    [Serializable]
    public class StartUpDetails
    {
        public BaselineZServer Server { get; set; }

        public string UserId { get; set; }
    }
}
