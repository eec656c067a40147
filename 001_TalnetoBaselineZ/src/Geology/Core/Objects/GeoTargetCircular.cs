namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A disc-shaped geo target.
    /// </summary>
    public class GeoTargetCircular : GeoTargetShapeBase
    {
        public float Radius { get; set; }

        public float Thickness { get; set; }

        public float DipAngle { get; set; }
    }
}
