using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A seismic cube.
    /// </summary>
    public class Seismic : Item
    {
        public Seismic(ItemId id) : base(id) { }
    }
}
