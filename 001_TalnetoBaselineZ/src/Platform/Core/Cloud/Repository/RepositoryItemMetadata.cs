using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Repository
{
    /// <summary>
    /// What the repository knows of one item of a project.
    /// </summary>
    [Serializable]
    public class RepositoryItemMetadata
    {
        public string ItemType { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Size in bytes.
        /// </summary>
        public long Size { get; set; }
    }
}
