using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// An account's membership of a project.
    /// </summary>
    [Serializable]
    public class ProjectMemberModel
    {
        public string Id { get; set; }

        public ProjectMemberType Type { get; set; }
    }
}
