using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A two-dimensional seismic line.
    /// </summary>
    public class SeismicLine2D : Item
    {
        public SeismicLine2D(ItemId id) : base(id) { }
    }
}
