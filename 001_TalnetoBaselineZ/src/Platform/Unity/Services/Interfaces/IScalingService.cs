using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Converts between project coordinates and the local space of the shown model.
    /// </summary>
    public interface IScalingService
    {
        Vector3 GetLocation(Vector3 projectLocation);
    }
}
