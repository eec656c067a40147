using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// Converts between project coordinates and the local space of the shown model.
    /// </summary>
    public interface IScalingService
    {
        Vector3 GetLocation(Vector3 projectLocation);

        /// <summary>
        /// A location in the shown model back in project coordinates.
        /// </summary>
        Vector3 GetProjectLocation(Vector3 location);

        /// <summary>
        /// Scales and centres the shown model on the bounds of the project's items.
        /// </summary>
        void FitToBounds(Bounds projectBounds);
    }
}
