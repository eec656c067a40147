using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Api.Models
{
    /// <summary>
    /// A project as the cloud lists it.
    /// </summary>
    [Serializable]
    public class ProjectModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsDemo { get; set; }

        public ProjectMemberModel[] Participants { get; set; }
    }
}
