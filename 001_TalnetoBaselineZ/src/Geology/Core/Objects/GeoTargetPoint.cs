namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A geo target that is a single point.
    /// </summary>
    public class GeoTargetPoint : GeoTargetShapeBase
    {
    }
}
