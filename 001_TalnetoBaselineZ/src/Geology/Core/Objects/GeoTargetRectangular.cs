namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// A box-shaped geo target, turned by Rotation (its azimuth).
    /// </summary>
    public class GeoTargetRectangular : GeoTargetShapeBase
    {
        public float HalfLength { get; set; }

        public float HalfWidth { get; set; }

        public float Thickness { get; set; }

        public float DipAngle { get; set; }

        public float Rotation { get; set; }
    }
}
