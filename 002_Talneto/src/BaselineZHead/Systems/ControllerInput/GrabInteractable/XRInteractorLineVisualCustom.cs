using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;
using Zenject;

namespace Talneto.BaselineZHead.Systems.ControllerInput.GrabInteractable
{
    /// <summary>
    /// The ray of a controller, a hand or the head: it draws the ray and is a pointer the user aims
    /// with. The ray enabled last is the primary pointer; when it is disabled, another enabled ray
    /// takes over.
    /// </summary>
    public class XRInteractorLineVisualCustom : XRInteractorLineVisual, IBaselineZInteractor
    {
        [SerializeField] private BaselineZHandedness m_handedness;

        private IPointerService m_pointerService;

        public BaselineZHandedness BaselineZHandedness => m_handedness;

        [Inject]
        private void Construct(IPointerService pointerService)
        {
            m_pointerService = pointerService;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_pointerService.PrimaryPointer = this;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (!ReferenceEquals(m_pointerService.PrimaryPointer, this))
            {
                return;
            }

            var other = FindObjectsOfType<XRInteractorLineVisualCustom>().FirstOrDefault(ray => ray != this && ray.isActiveAndEnabled);
            if (other != null)
            {
                m_pointerService.PrimaryPointer = other;
            }
        }

        public bool TryGetPointerPositionAndNormalOnObject(out Vector3 position, out Vector3 normal)
        {
            var isHit = Physics.Raycast(new Ray(GetRaycastOrigin(), GetDirection()), out var hit);
            position = hit.point;
            normal = hit.normal;
            return isHit;
        }

        public bool TryGetTargetGameObject(out GameObject target)
        {
            var isHit = Physics.Raycast(new Ray(GetRaycastOrigin(), GetDirection()), out var hit);
            target = isHit ? hit.collider.gameObject : null;
            return isHit;
        }

        public bool TryGetPointerPositionOnObject(out Vector3 position)
        {
            return TryGetPointerPositionAndNormalOnObject(out position, out _);
        }

        public Vector3 GetRaycastOrigin()
        {
            return transform.position;
        }

        public Vector3 GetDirection()
        {
            return transform.forward;
        }
    }
}
