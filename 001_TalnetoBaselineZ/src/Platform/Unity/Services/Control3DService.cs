using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;

namespace Talneto.BaselineZ.Platform.Unity.Services
{
    /// <summary>
    /// How the 3D model is controlled.
    /// </summary>
    public class Control3DService : IControl3DService
    {
    }
}
