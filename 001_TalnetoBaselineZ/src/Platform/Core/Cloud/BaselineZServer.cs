using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud
{
    /// <summary>
    /// A cloud server the user can sign in to.
    /// </summary>
    [Serializable]
    public class BaselineZServer
    {
        public string Url { get; set; }

        public string Name { get; set; }
    }
}
