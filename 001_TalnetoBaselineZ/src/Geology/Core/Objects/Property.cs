using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A property of a grid, such as porosity, with a value for each cell.
    /// </summary>
    public class Property : Item, IProperty
    {
        public Property(ItemId id) : base(id) { }

        public bool IsDiscrete { get; set; }

        public List<PropertyClass> Classes { get; set; } = new List<PropertyClass>();

        public string Series { get; set; }

        /// <summary>
        /// The value of each cell, I fastest, then J, then K.
        /// </summary>
        public float[] Values { get; set; } = new float[0];
    }
}
