using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// A pointer the user aims with: a controller ray, a hand or the mouse.
    /// </summary>
    public interface IBaselineZInteractor
    {
        /// <summary>
        /// Where the pointer's ray meets an object, with the surface normal there; false when it
        /// meets none.
        /// </summary>
        bool TryGetPointerPositionAndNormalOnObject(out Vector3 position, out Vector3 normal);

        Vector3 GetRaycastOrigin();

        Vector3 GetDirection();
    }
}
