/*
 * Keeps a UI panel attached to the aura around the user. Each frame, while constraints are on, it
 * places the panel on the aura's cylinder, using either a radius band or a raycast against the
 * aura's box collider as chosen by device settings. It clamps the panel's height near the camera,
 * can ease it back into a cone in front of the head and, while the user drags it, decides whether
 * it snaps to a target. Reading UIAura registers the panel with the service until MonoConstructor
 * supplies the aura.
 */
using System;
using Talneto.BaselineZ.Platform.Systems.MenuPanels.Teleportation;
using Talneto.BaselineZPlatform.Signals;
using Talneto.BaselineZPlatform.Systems.Signals;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Platform.Unity.Systems.UI_System.Misc_Components;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;
using Talneto.BaselineZHead.Systems.UIAura.Scripts.Services;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Platform.Unity.Settings;
using Talneto.BaselineZPlatform.Systems.Colocation;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts
{
    public class UIAuraMenuConnection : MonoBehaviour
    {
        public event Action<bool> ConnectionSnapped;
        public event Action MovingEnded;

        #region Variables

        #region Settings

        [Header("Settings")]
        [SerializeField] private bool m_dontDestroyOnLeaveScene;

        [SerializeField] private ManipulationMediator m_manipulationMediator;
        [SerializeField] private bool m_parentToAura = true;

        [SerializeField] private bool m_enableConstraints = true;

        [ShowIf(nameof(m_enableConstraints))]
        [SerializeField] private bool m_pointToHead;

        [ShowIf(nameof(m_enableConstraints))]
        [SerializeField] private bool m_pointToHeadY = true;
        [ShowIf(nameof(m_enableConstraints))]
        [SerializeField] private bool m_flipRotation;
        [ShowIf(nameof(m_enableConstraints))]
        [SerializeField] private bool m_setDefaultPosition;

        [ShowIf(nameof(m_setDefaultPosition))]
        [SerializeField] private Vector3 m_defaultPosition = new Vector3(0, 1, 0.8f);

        [ShowIf(nameof(m_enableConstraints))]
        [SerializeField] private bool m_keepInFront;

        [ShowIf(nameof(m_keepInFront))]
        [SerializeField, Range(0.1f, 20f)] private float m_headConeSmoothSpeed = 12f;

        [ShowIf(nameof(m_keepInFront))]
        [SerializeField, Range(0f, 150f)] private float m_headConeAngleHorizontal = 80f;

        [SerializeField, Range(0f, 90f)] private float m_headConeAngleVertical = 50f;

        [Tooltip("Spawns the transform a certain distance from head")]
        [SerializeField] private bool m_setDefaultSpawnPositionHead;
        [ShowIf(nameof(m_setDefaultSpawnPositionHead))]
        [SerializeField] private bool m_repositionOnEnable;

        [ShowIf(nameof(m_setDefaultSpawnPositionHead))]
        [SerializeField] private float m_distanceFromHead = 1f;

        #endregion;

        [Header("Default position relative to Target")]
        [SerializeField] private float m_defaultDistanceFromHeadToTarget = .5f;

        [SerializeField] private float m_defaultAngleDownOffset = 20f;
        [SerializeField] private float m_defaultAngleRightOffset;

        /// <summary>
        /// Starts true, so a panel with a TargetTransform follows it until a drag moves it past
        /// DisableSnapAngle.
        /// </summary>
        [ReadOnly] private bool m_snapToTarget = true;

        #region Members

        [Header("Debug Info")]
        private UIAuraSettings m_auraSettings;

        private ApplicationType m_applicationType;
        private IPlacementService m_placementService;

        public UIAura UIAura
        {
            get
            {
                // While m_uiAura is null, each read registers this panel with the service and, if
                // m_parentToAura is set, also requests a UI connection. Because m_uiAura is
                // assigned only in MonoConstructor, Update repeats this every frame until that
                // call, adding this panel to the service list again each time.
                if (m_uiAura == null)
                {
                    m_auraService.SetAuraConnection(this);
                    
                    if (m_parentToAura)
                        m_auraService.ConnectUI(this);
                }
                
                return m_uiAura;
            }
        }

        private UIAura m_uiAura;
        private IUIAuraService m_auraService;
        private IDeviceSettingsService m_deviceSettingsService;
        private Transform m_mainCameraTransform;

        [ReadOnly]
        private bool m_isMoving;
        public bool DontDestroyOnLeaveScene => m_dontDestroyOnLeaveScene;

        #endregion;

        #region Getters and Setters

        [ReadOnly] public Transform TargetTransform;

        public bool SnappedToTarget
        {
            get => m_snapToTarget;
            set => m_snapToTarget = value;
        }

        #endregion;

        #endregion;

        [Inject]
        public void Construct(
            IUIAuraService auraService,
            IDeviceSettingsService deviceSettingsService,
            Talneto.BaselineZ.Platform.Platform.Unity.Settings.UIAuraSettings uiAuraSettings,
            ApplicationType applicationType,
            IPlacementService placementService
        )
        {
            m_auraService = auraService;
            m_deviceSettingsService = deviceSettingsService;
            m_auraSettings = uiAuraSettings;
            m_applicationType = applicationType;
            m_placementService = placementService;
        }

        #region Start and Update

        private void Awake()
        {
            // Camera.main must exist at Awake; the cached transform is used by all later placement
            // math.
            m_mainCameraTransform = Camera.main.transform;

            if (m_manipulationMediator == null)
                m_manipulationMediator = GetComponent<ManipulationMediator>();

            if (m_manipulationMediator != null)
            {
                m_manipulationMediator.ObjectManipulationStarted += OnManipulationStarted;
                m_manipulationMediator.ObjectManipulationEnded += OnManipulationEnded;
            }
            
            // Reads m_auraService, so injection through Construct has to happen before Awake.
            // Example: the default (0, 1, 0.8) with Offset 0.9 gives the local position (0, 1.9,
            // 0.8).
            if (m_setDefaultPosition)
            {
                transform.localPosition = m_defaultPosition + new Vector3(0, m_auraService.Offset, 0);
            }

            if (m_setDefaultSpawnPositionHead)
            {
                // Places the panel m_distanceFromHead along the camera's forward, including its
                // pitch, and turns it to the camera's yaw while keeping its own pitch and roll.
                transform.position = m_mainCameraTransform.position + m_mainCameraTransform.forward * m_distanceFromHead;
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, m_mainCameraTransform.eulerAngles.y, transform.eulerAngles.z);
            }

            m_placementService.OnRoomPlaced += OnRoomPlaced;
        }
        
        private void OnEnable()
        {
            // Repeats the Awake head placement on each enable when asked, except in ReadOnly.
            if (m_setDefaultSpawnPositionHead && m_repositionOnEnable && m_applicationType != ApplicationType.ReadOnly)
            {
                transform.position = m_mainCameraTransform.position + m_mainCameraTransform.forward * m_distanceFromHead;
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, m_mainCameraTransform.eulerAngles.y, transform.eulerAngles.z);
            }
        }

        private void Update()
        {
            EnforceConstraints();
        }

        private void EnforceConstraints()
        {
            // With constraints off, the UIAura property is not read, so the panel never registers
            // itself from here.
            if (!m_enableConstraints || UIAura == null) return;
            SetPosition();
        }

        private void OnDestroy()
        {
            if (m_manipulationMediator != null)
            {
                m_manipulationMediator.ObjectManipulationStarted -= OnManipulationStarted;
                m_manipulationMediator.ObjectManipulationEnded -= OnManipulationEnded;
            }
            
            m_placementService.OnRoomPlaced -= OnRoomPlaced;
        }

        #endregion;

        public void ForceIglooSettings(Vector3 defaultPosition, bool flipRotation = false)
        {
            // Overwrites the inspector settings; m_pointToHeadY and m_keepInFront keep their
            // serialized values.
            m_parentToAura = true;
            m_enableConstraints = true;
            m_pointToHead = true;
            m_setDefaultPosition = true;
            m_flipRotation = flipRotation;
            m_defaultPosition = defaultPosition;
            // Calls Awake again, which adds the manipulation handlers and the room-placed handler
            // anew, so OnDestroy removes the ones it added before.
            OnDestroy();
            Awake();
        }

        public void MonoConstructor(UIAura uiAura)
        {
            // Until this is called, UIAura stays null and EnforceConstraints does no placement.
            m_uiAura = uiAura;
        }

        private void OnRoomPlaced()
        {
            // VR only: keeps x and z and moves the panel to the current camera height.
            if (m_applicationType == ApplicationType.VR)
                transform.position = new Vector3(transform.position.x, m_mainCameraTransform.position.y,
                    transform.position.z);
        }

        private void OnManipulationStarted()
        {
            m_isMoving = true;
        }
        
        private void OnManipulationEnded()
        {
            m_isMoving = false;
            MovingEnded?.Invoke();
        }

        private void SetPosition()
        {
            // HorizontalPosition gives x and z as a Vector2, so .y below stands for world z.
            // desiredPosition is the horizontal direction from the aura centre to the snapped
            // target, or to the panel itself when not following.
            var positionAura = TransformExtensions.HorizontalPosition(m_uiAura.transform);
            var positionSelf = TransformExtensions.HorizontalPosition(transform);
            var desiredPosition = (FollowTarget() ? TransformExtensions.HorizontalPosition(TargetTransform) : positionSelf) - positionAura;

            // Example: camera at 1.6 with a deviation of 0.3 clamps y to 1.3 to 1.9. ReadOnly is
            // left unclamped.
            float yMin = m_mainCameraTransform.transform.position.y - m_auraSettings.MenuMaxCameraHeightDeviation;
            float yMax = m_mainCameraTransform.transform.position.y + m_auraSettings.MenuMaxCameraHeightDeviation;
            float y = Mathf.Clamp(transform.position.y, 
                m_applicationType == ApplicationType.ReadOnly ? float.MinValue : yMin,
                m_applicationType == ApplicationType.ReadOnly ? float.MaxValue : yMax);

            // UIAuraShape selects the layout; for any value other than these two shapes, the panel
            // is not placed here and only the cone and snap steps run.
            if (m_deviceSettingsService.Settings.UIAuraShape.Value == (int) UIAuraShapeOption.Cylinder)
            {
                // Example: radius 1.5 and MenuRange 0.2 keep the panel between 1.3 and 1.7 from
                // the aura axis, so a panel dragged to 2.0 is pulled back to 1.7 along its
                // direction; ReadOnly pins it at exactly 1.5.
                float setDistance = m_deviceSettingsService.Settings.UIAuraCylinderRadius.Value;
                float currentDistance = Vector2.Distance(positionSelf, positionAura);
                var position = desiredPosition.normalized *
                               Mathf.Clamp(currentDistance,
                                   m_applicationType == ApplicationType.ReadOnly
                                       ? setDistance
                                       : setDistance - m_auraSettings.MenuRange,
                                   m_applicationType == ApplicationType.ReadOnly
                                       ? setDistance
                                       : setDistance + m_auraSettings.MenuRange) +
                               positionAura;

                transform.position = new Vector3(position.x, y, position.y);
                
                if (m_pointToHead)
                {
                    // With m_pointToHeadY set, the panel also tilts toward the camera height;
                    // otherwise it stays upright and turns only about y. m_flipRotation makes it
                    // face away from the aura axis instead of toward it.
                    var yHeadPoint = m_pointToHeadY ? Camera.main.transform.position.y : transform.position.y;
                    
                    var pointToShow = new Vector3(
                        m_uiAura.transform.position.x,
                        yHeadPoint,
                        m_uiAura.transform.position.z);

                    var direction = m_flipRotation
                        ? transform.position - pointToShow
                        : pointToShow - transform.position;

                    transform.rotation = Quaternion.LookRotation(direction);
                }
            }
            else if (m_deviceSettingsService.Settings.UIAuraShape.Value == (int)UIAuraShapeOption.CylinderAdvanced)
            {
                // The ray starts ten direction lengths outside the aura on the panel's side, at y
                // 0, and points back toward the aura centre, so its first hit on the box collider
                // within 100 units lies on the outer face in the panel's direction.
                var ray = new Ray(
                        new Vector3(
                            positionAura.x + desiredPosition.x * 10, 0,
                            positionAura.y + desiredPosition.y * 10),
                        new Vector3(
                            -desiredPosition.x,
                            0,
                            -desiredPosition.y)
                    );

                if (m_uiAura.BoxCollider.Raycast(ray, out RaycastHit hit, 100))
                {
                    // The hit point's x and z become the new position, and the clamped height is
                    // kept.
                    var outerPosition = new Vector2(
                        ray.GetPoint(hit.distance).x,
                        ray.GetPoint(hit.distance).z);
                    
                    transform.position = new Vector3(outerPosition.x, y, outerPosition.y);
                }

                // A miss leaves hit with default values, so the panel then keeps its facing.
                Vector3 lookAt =
                    new Vector3(hit.point.x + hit.normal.x, transform.position.y, hit.point.z + hit.normal.z);

                // The panel faces along the hit face's outward normal at its own height, so it
                // turns away from the aura without tilting.
                if (hit.collider != null)
                    transform.LookAt(lookAt, Vector3.up);
            }


            // Skipped while dragging, so the user can place the panel freely, and skipped in
            // ReadOnly. This step runs after the cylinder step, so it can move the panel off the
            // cylinder band.
            if (!m_isMoving && m_keepInFront && m_applicationType != ApplicationType.ReadOnly)
            {
                var dir = transform.position - m_mainCameraTransform.position;
                float dist = dir.magnitude;

                // A panel at the camera position has no direction; returning here also skips the
                // snap check for this frame.
                if (dist < Mathf.Epsilon) return;

                var localDir = m_mainCameraTransform.InverseTransformDirection(dir / dist);
                const float deg2Rad = 0.0174532925f;
                // The tangents of the half angles bound the slopes x/z and y/z in camera space.
                // Example: a horizontal angle of 80 gives a half angle of 40 degrees with a
                // tangent of about 0.84, so a panel at slope 1.2 is pulled to 0.84 while keeping
                // its distance from the head.
                float thetaX = m_headConeAngleHorizontal * 0.5f * deg2Rad;
                float thetaY = m_headConeAngleVertical * 0.5f * deg2Rad;

                float tanX = Mathf.Tan(thetaX);
                float tanY = Mathf.Tan(thetaY);

                // A panel beside or behind the head has z at or below 0; the tiny floor makes its
                // slopes huge, so they clamp to the cone edge and bring the panel back in front
                // instead of dividing by zero.
                float safeZ = Mathf.Max(localDir.z, 0.0001f);
                float slopeX = localDir.x / safeZ;
                float slopeY = localDir.y / safeZ;

                slopeX = Mathf.Clamp(slopeX, -tanX, tanX);
                slopeY = Mathf.Clamp(slopeY, -tanY, tanY);

                var clampedLocalDir = new Vector3(slopeX, slopeY, 1.0f).normalized;
                var clampedWorldDir = m_mainCameraTransform.TransformDirection(clampedLocalDir);

                // Example: speed 12 at 60 fps gives t 0.2, so a fifth of the gap closes each
                // frame; at low frame rates t reaches 1 and the panel moves to the target in one
                // step.
                float t = Mathf.Clamp01(m_headConeSmoothSpeed * Time.deltaTime);
                var targetPos = m_mainCameraTransform.position + clampedWorldDir * dist;
                transform.position = Vector3.Lerp(transform.position, targetPos, t);
            }

            // Snap state changes only while the user is dragging and a target is set.
            if (m_isMoving && TargetTransform != null)
                SnapTransformToTarget(positionAura, positionSelf);
        }

        [Button()]
        public void SetCalculatedDefaultPosition()
        {
            if (TargetTransform == null) return;
            SetCalculatedDefaultPosition(TargetTransform.position);
        }

        public void SetCalculatedDefaultPositionPointer(Vector3 position)
        {
            SetCalculatedDefaultPosition(position);
        }

        /// <summary>
        /// Aims from the camera toward position, turns that direction m_defaultAngleRightOffset
        /// degrees about world up, then tilts it m_defaultAngleDownOffset degrees downward about
        /// the horizontal axis to its right and scales it to m_defaultDistanceFromHeadToTarget.
        /// Example: a level target straight ahead with the defaults 20 and 0.5 puts the panel about
        /// 0.47 ahead of and 0.17 below the camera.
        /// </summary>
        private void SetCalculatedDefaultPosition(Vector3 position)
        {
            var cameraPosition = UnityEngine.Camera.main.transform.position;
            var directionToTarget = (position - cameraPosition).normalized;

            var definingDirection = Quaternion.AngleAxis(m_defaultAngleRightOffset, Vector3.up) * directionToTarget;
            var flattenedDefiningDirection = new Vector3(definingDirection.x, 0, definingDirection.z).normalized;
            var rightInRelationToAura = Quaternion.AngleAxis(90, Vector3.up) * flattenedDefiningDirection;

            var multipliedTransformation =
                Quaternion.AngleAxis(m_defaultAngleDownOffset, rightInRelationToAura) * definingDirection *
                m_defaultDistanceFromHeadToTarget;

            var desiredPosition = multipliedTransformation + cameraPosition;


            // Starts snapped only when the sideways offset is within EnableSnapAngle; a zero
            // offset snaps whenever that angle is above 0.
            SnappedToTarget = Mathf.Abs(m_defaultAngleRightOffset) < m_auraSettings.EnableSnapAngle;

            transform.position = desiredPosition;
        }

        private void SnapTransformToTarget(Vector2 horizontalPositionAura, Vector2 horizontalPositionSelf)
        {
            var directionToTarget = TargetTransform.HorizontalPosition() - horizontalPositionAura;
            var direction = horizontalPositionSelf - horizontalPositionAura;

            // Two thresholds give hysteresis. Example: with enable 10 and disable 20, a snapped
            // panel stays snapped up to 20 degrees and, once released, must come back within 10
            // degrees to snap again, so the event does not flicker at one border.
            var angle = Vector3.Angle(directionToTarget, direction);

            if (SnappedToTarget && angle > m_auraSettings.DisableSnapAngle)
            {
                SnappedToTarget = false;
                ConnectionSnapped?.Invoke(SnappedToTarget);
            }

            if (!SnappedToTarget && angle <= m_auraSettings.EnableSnapAngle)
            {
                SnappedToTarget = true;
                ConnectionSnapped?.Invoke(SnappedToTarget);
            }
        }

        private bool FollowTarget()
        {
            if (TargetTransform == null) return false;
            return SnappedToTarget;
        }
    }
}
