namespace Talneto.BaselineZ.Geology.Core.Enums
{
    /// <summary>
    /// The kind of surface an interpretation creates.
    /// </summary>
    public enum SurfaceType
    {
        Horizon,
        Fault
    }
}
