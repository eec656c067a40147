/*
 * Plain data for the signed-in account, read from the server's account answer at sign-in.
 */
using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// The signed-in account.
    /// </summary>
    [Serializable]
    public class AccountModel
    {
        public string Id { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }
    }
}
