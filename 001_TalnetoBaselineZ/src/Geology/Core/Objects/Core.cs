using System.Collections.Generic;
using Talneto.BaselineZ.Geology.Core.Objects.Interfaces;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A rock sample taken from a well between two depths: from MD to EndMD.
    /// </summary>
    public class Core : Item, ICore
    {
        public Core(ItemId id) : base(id) { }

        /// <summary>
        /// Measured depth of the core's base.
        /// </summary>
        public float EndMD { get; set; }

        /// <summary>
        /// The core's photographs.
        /// </summary>
        public List<CoreImage> Images { get; } = new List<CoreImage>();
    }
}
