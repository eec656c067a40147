namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// The shape of a geo target; sizes are in metres and angles in the SI unit.
    /// </summary>
    public abstract class GeoTargetShapeBase
    {
    }
}
