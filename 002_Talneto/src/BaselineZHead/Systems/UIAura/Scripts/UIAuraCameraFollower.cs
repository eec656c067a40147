/*
 * Keeps this object below the main camera horizontally, at the height given by the aura service's
 * Offset. In each LateUpdate the camera may move freely within MovementRadius, and the object is
 * dragged only by the amount the camera goes past that radius. Desktop builds instead pin the
 * object 1.8 below the camera. It snaps straight under the camera when a teleport ends, when
 * Offset changes, on the right-hand primary button outside the Editor, or on the B key. The two
 * input cases also raise UITranslatedInstant.
 */
using System;
using Talneto.BaselineZHead.Systems.UIAura.Scripts.Services;
using Talneto.BaselineZ.Platform.Platform.Unity.Settings;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.MenuPanels.Teleportation;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts
{
    public class UIAuraCameraFollower : MonoBehaviour
    {
        public event Action UITranslatedInstant;

        /// <summary>
        /// True only in frames where the camera was outside the radius; it is reset at the start of
        /// each LateUpdate.
        /// </summary>
        public bool UIPositionNeedsUpdate { get; private set; }

        private Transform m_cameraTransform;
        private IUIAuraService m_uiAuraService;
        private ApplicationType m_applicationType;
        private UIAuraSettings m_auraSettings;
        private ITeleportationService m_teleportationService;

        [Inject]
        public void Construct(ApplicationType applicationType, UIAuraSettings auraSettings,
            IUIAuraService uiAuraService, ITeleportationService teleportationService) 
        {
            m_uiAuraService = uiAuraService;
            m_applicationType = applicationType;
            m_auraSettings = auraSettings;
            m_teleportationService = teleportationService;
        }

        private void Awake()
        {
            m_teleportationService.TeleportationEnded += OnTeleportationEnded;
            m_uiAuraService.UIAuraHeightOffsetChanged += OnUIAuraHeightOffsetChanged;
            
            m_cameraTransform = Camera.main.transform;
            
            // In the Editor the height is set at once instead of waiting for the first drag or
            // snap.
            if (m_applicationType == ApplicationType.Editor)
                transform.position = new Vector3(transform.position.x, m_uiAuraService.Offset, transform.position.z);
        }

        private void LateUpdate()
        {
            UIPositionNeedsUpdate = false;
            TranslateAura();
            
            var captureDevice = InputDevices.GetDeviceAtXRNode(XRNode.RightHand);
            // TryGetFeatureValue reports the button's current state, so holding the button snaps
            // and raises the event every frame. GetKeyDown below fires only in the frame B goes
            // down.
            if (m_applicationType != ApplicationType.Editor && captureDevice.TryGetFeatureValue(CommonUsages.primaryButton, out var clicked))
            {
                if (clicked)
                {
                    TranslateAuraInstant();
                    UITranslatedInstant?.Invoke();
                }
            }
            
            if (Input.GetKeyDown(KeyCode.B))
            {
                TranslateAuraInstant();
                UITranslatedInstant?.Invoke();
            }
        }
        
        private void OnDestroy()
        {
            m_teleportationService.TeleportationEnded -= OnTeleportationEnded;
            m_uiAuraService.UIAuraHeightOffsetChanged -= OnUIAuraHeightOffsetChanged;
        }
        
        private void OnUIAuraHeightOffsetChanged(float height)
        {
            TranslateAuraInstant();
        }

        private void TranslateAuraInstant()
        {
            transform.position = new Vector3(m_cameraTransform.position.x, m_uiAuraService.Offset, m_cameraTransform.position.z);
        }

        private void TranslateAura()
        {
            if (m_applicationType == ApplicationType.Desktop)
            {
                transform.position = new Vector3(m_cameraTransform.position.x,
                    m_cameraTransform.position.y - 1.8f, //hardcoded height offset since we dont have a HMD
                    m_cameraTransform.position.z);

                return;
            }
            
            var movementRadius = m_auraSettings.MovementRadius;
            var horizontalDistance = Vector2.Distance(m_cameraTransform.HorizontalPosition(), transform.HorizontalPosition());
            UIPositionNeedsUpdate = horizontalDistance > movementRadius;

            if (UIPositionNeedsUpdate)
            {
                // With radius 0.5 and distance 0.8 the step is 0.3, which leaves the camera
                // exactly 0.5 away horizontally when the height already matches Offset. The clamp
                // never lets the step fall below 0.001.
                var maxTranslateStep = Mathf.Clamp(horizontalDistance - movementRadius, 0.001f, horizontalDistance-movementRadius);
                MoveTowardsCamera(maxTranslateStep);
            }
        }

        private void MoveTowardsCamera(float maxDistanceDelta)
        {
            var target = new Vector3(m_cameraTransform.position.x, m_uiAuraService.Offset,
                m_cameraTransform.position.z);
            // MoveTowards moves along the straight 3D line, so any height difference to Offset
            // uses up part of the step.
            transform.position = Vector3.MoveTowards(transform.position, target, maxDistanceDelta);
        }

        public void OnTeleportationEnded()
        {
            TranslateAuraInstant();
        }
    }
}
