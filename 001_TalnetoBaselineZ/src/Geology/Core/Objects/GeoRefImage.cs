using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// An image placed at its geographic position.
    /// </summary>
    public class GeoRefImage : Item
    {
        public GeoRefImage(ItemId id) : base(id) { }
    }
}
