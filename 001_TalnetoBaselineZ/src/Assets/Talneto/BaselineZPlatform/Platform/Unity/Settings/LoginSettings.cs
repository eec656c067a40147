/*
 * A settings asset holding the selectable servers and the wording of the sign-in feedback. It maps
 * connect results and sign-in results to a ConnectionCase, which holds a message and a colour.
 * Only a successful result gets green; every other result gets red.
 */
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZPlatform.Platform.Core.Cloud.Infrastructure;
using UnityEngine;

namespace Assets.Talneto.BaselineZPlatform.Platform.Unity.Settings
{
    /// <summary>
    /// The servers a user can sign in to, and the messages of the sign-in screens.
    /// </summary>
    public class LoginSettings : ScriptableObject
    {
        /// <summary>
        /// How long a sign-in message stays before the screen moves on.
        /// </summary>
        public float ShowMessagesSeconds = 1.5f;

        /// <summary>
        /// This is the default list for a newly created asset, with a single local server; values
        /// saved in the asset replace it.
        /// </summary>
        public List<BaselineZServer> Servers = new List<BaselineZServer>
        {
            new BaselineZServer { Name = "Local cloud", Url = "http://127.0.0.1:5080" }
        };

        public ConnectionCase GetServerConnectionMessage(ConnectResult result)
        {
            // Every result other than Success, whatever its cause, gets the same unreachable
            // message.
            return result == ConnectResult.Success
                ? new ConnectionCase("Connected to the server", Color.green)
                : new ConnectionCase("The server can't be reached", Color.red);
        }

        public ConnectionCase GetSignInConnectionMessage(SignInResult result)
        {
            switch (result)
            {
                case SignInResult.Success:
                    return new ConnectionCase("Signed in", Color.green);
                case SignInResult.AlreadyLoggedIn:
                    return new ConnectionCase("This account is already signed in", Color.red);
                case SignInResult.SignInFailedWrongPincode:
                    return new ConnectionCase("Wrong pincode, try again", Color.red);
                case SignInResult.SignInFailedWithLockout:
                    return new ConnectionCase("Too many wrong pincodes: sign in with the account again", Color.red);
                // Any SignInResult without its own case falls here and gets the generic refusal
                // message.
                default:
                    return new ConnectionCase("The account may not sign in", Color.red);
            }
        }
    }
}
