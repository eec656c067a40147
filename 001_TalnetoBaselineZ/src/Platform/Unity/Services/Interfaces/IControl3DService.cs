namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// How the 3D model is controlled.
    /// </summary>
    public interface IControl3DService
    {
    }
}
