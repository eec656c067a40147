using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// A pointer the user aims with: a controller ray, a hand or the mouse.
    /// </summary>
    public interface IBaselineZInteractor
    {
        BaselineZHandedness BaselineZHandedness { get; }

        bool TryGetTargetGameObject(out GameObject target);

        /// <summary>
        /// Where the pointer hits the object it rests on, in world space.
        /// </summary>
        bool TryGetPointerPositionOnObject(out Vector3 position);

        /// <summary>
        /// Where the pointer's ray meets an object, with the surface normal there; false when it
        /// meets none.
        /// </summary>
        bool TryGetPointerPositionAndNormalOnObject(out Vector3 position, out Vector3 normal);

        Vector3 GetRaycastOrigin();

        Vector3 GetDirection();
    }
}
