using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// A post on a project's timeline.
    /// </summary>
    [Serializable]
    public class PostModel
    {
        public string Content { get; set; }
    }
}
