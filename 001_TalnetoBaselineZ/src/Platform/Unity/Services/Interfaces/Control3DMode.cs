namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// How the 3D model is being controlled.
    /// </summary>
    public enum Control3DMode
    {
        None,
        Move,
        Rotate,
        Scale
    }
}
