using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Repository
{
    /// <summary>
    /// A saved change of a project in the repository; ParentId names the commit before it.
    /// </summary>
    [Serializable]
    public class RepositoryCommit
    {
        public string Id { get; set; }

        public string ParentId { get; set; }

        public DateTime DateTime { get; set; }

        public string Message { get; set; }
    }
}
