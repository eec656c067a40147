using System;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A photograph of a core, kept as a file of the project.
    /// </summary>
    [Serializable]
    public class CoreImage : ICoreImage
    {
        /// <summary>
        /// Id of the core shown.
        /// </summary>
        public string ItemId { get; set; }

        public string Format { get; set; }

        public string CoreType { get; set; }

        /// <summary>
        /// Name of the image file among the project's files.
        /// </summary>
        public string File { get; set; }
    }
}
