using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// A pointer the user aims with: a controller ray, a hand or the mouse.
    /// </summary>
    public interface IBaselineZInteractor
    {
        Vector3 GetRaycastOrigin();

        Vector3 GetDirection();

        /// <summary>
        /// What the pointer's ray hits, if anything.
        /// </summary>
        bool TryGetRaycastHit(out RaycastHit raycastHit);
    }
}
