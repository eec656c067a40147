/*
 * Plain data for one project in the list the cloud returns at sign-in; an opened project reads its
 * Participants and AiSettings from it.
 */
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

        public string Description { get; set; }

        public DateTime LastViewedTime { get; set; }

        public ProjectType ProjectType { get; set; }

        public bool IsDemo { get; set; }

        /// <summary>
        /// May be null, and ownership then reads as false.
        /// </summary>
        public ProjectMemberModel[] Participants { get; set; }

        public AiSettingsModel AiSettings { get; set; }
    }
}
