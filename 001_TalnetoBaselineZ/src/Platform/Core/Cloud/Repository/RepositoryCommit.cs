using System;

namespace Talneto.BaselineZ.Platform.Core.Cloud.Repository
{
    /// <summary>
    /// A saved change of a project in the repository.
    /// </summary>
    [Serializable]
    public class RepositoryCommit
    {
        public DateTime DateTime { get; set; }

        public string Message { get; set; }
    }
}
