using System.Collections.Generic;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A property of an item, such as porosity; a discrete one has classes, and the time steps of one
    /// property share a series.
    /// </summary>
    public interface IProperty
    {
        string Name { get; }

        bool IsDiscrete { get; }

        List<PropertyClass> Classes { get; }

        /// <summary>
        /// The id of the time series the property is a step of, or null.
        /// </summary>
        string Series { get; }
    }
}
