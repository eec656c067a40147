using Talneto.BaselineZ.Platform.Unity.Services;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// The pointer of a hand: a ray from the hand along its forward direction. While enabled it is the
    /// user's primary pointer.
    /// </summary>
    public class HandPointer : MonoBehaviour, IBaselineZInteractor
    {
        private IPointerService m_pointerService;

        [Inject]
        private void Construct(IPointerService pointerService)
        {
            m_pointerService = pointerService;
        }

        private void OnEnable()
        {
            m_pointerService.PrimaryPointer = this;
        }

        public Vector3 GetRaycastOrigin()
        {
            return transform.position;
        }

        public Vector3 GetDirection()
        {
            return transform.forward;
        }

        public bool TryGetRaycastHit(out RaycastHit raycastHit)
        {
            return Physics.Raycast(GetRaycastOrigin(), GetDirection(), out raycastHit);
        }
    }
}
