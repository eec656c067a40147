using Talneto.BaselineZ.Platform.Core.Objects;

namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A target volume for well planning, of the shape given around its location.
    /// </summary>
    public class GeoTarget : Item
    {
        public GeoTarget(ItemId id) : base(id) { }

        public GeoTargetShapeBase Shape { get; set; }
    }
}
