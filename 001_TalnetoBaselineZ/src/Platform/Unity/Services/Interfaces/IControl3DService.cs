using UnityEngine;

namespace Talneto.BaselineZ.Platform.Unity.Services.Interfaces
{
    /// <summary>
    /// How the 3D model is controlled.
    /// </summary>
    public interface IControl3DService
    {
        /// <summary>
        /// Turns the colliders of the object and its children on or off.
        /// </summary>
        void SetColliders(Transform root, bool enabled);
    }
}
