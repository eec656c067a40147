using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// The licence the cloud grants an account: the features it may use.
    /// </summary>
    [Serializable]
    public class LicenseModel
    {
        public string[] Features { get; set; } = new string[0];
    }
}
