using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// A pointer the user aims with: a controller ray, a hand or the mouse.
    /// </summary>
    public interface IBaselineZInteractor
    {
        /// <summary>
        /// The world point where the pointer meets the object it points at.
        /// </summary>
        bool TryGetPointerPositionOnObject(out Vector3 position);

        bool TryGetTargetGameObject(out GameObject target);
    }
}
