namespace Talneto.BaselineZ.Geology.Core.Objects
{
    /// <summary>
    /// An elliptical geo target, turned by Rotation (its azimuth).
    /// </summary>
    public class GeoTargetElliptical : GeoTargetShapeBase
    {
        public float SemiMajor { get; set; }

        public float SemiMinor { get; set; }

        public float Thickness { get; set; }

        public float DipAngle { get; set; }

        public float Rotation { get; set; }
    }
}
