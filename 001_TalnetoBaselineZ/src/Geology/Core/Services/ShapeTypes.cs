namespace Talneto.BaselineZ.Geology.Core.Services
{
    /// <summary>
    /// The shapes a geo target can take.
    /// </summary>
    public enum ShapeTypes
    {
        Point,
        Rectangular,
        Circular,
        Elliptical
    }
}
