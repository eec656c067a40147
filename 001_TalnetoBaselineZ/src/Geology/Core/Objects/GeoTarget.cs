using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A target volume for well planning.
    /// </summary>
    public class GeoTarget : Item
    {
        public GeoTarget(ItemId id) : base(id) { }
    }
}
