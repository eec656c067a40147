using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A three-dimensional grid of NI x NJ x NK cells.
    /// </summary>
    public class Grid3D : Item
    {
        public Grid3D(ItemId id) : base(id) { }

        public int NI { get; set; } = 1;

        public int NJ { get; set; } = 1;

        public int NK { get; set; } = 1;

        /// <summary>
        /// The saved filter: for each property name, the class values whose cells are drawn.
        /// </summary>
        public Dictionary<string, List<int>> SelectedGridFilters { get; set; } = new Dictionary<string, List<int>>();
    }
}
