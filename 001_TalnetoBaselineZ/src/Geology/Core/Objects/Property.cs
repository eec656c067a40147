using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A property of a grid, such as porosity.
    /// </summary>
    public class Property : Item
    {
        public Property(ItemId id) : base(id) { }
    }
}
