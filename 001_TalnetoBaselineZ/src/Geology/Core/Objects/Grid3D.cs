using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A three-dimensional grid of cells.
    /// </summary>
    public class Grid3D : Item
    {
        public Grid3D(ItemId id) : base(id) { }
    }
}
