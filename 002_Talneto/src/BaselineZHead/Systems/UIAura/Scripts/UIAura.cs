/*
 * Hosts the UI aura. On Awake it stops the main camera drawing the UI layer, adds two cameras as
 * children of the main camera and sizes the box collider from device settings. It then serves the
 * aura service's requests: it constructs connecting menu items, parenting UI ones under its
 * connection parent, and switches itself on or off. The collider is resized again when either
 * cube-size setting changes or a project opens.
 */
using Talneto.BaselineZHead.Systems.UIAura.Scripts.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZHead.Systems.UIAura.Scripts
{
    public class UIAura : MonoBehaviour
    {
        [SerializeField]
        private Camera m_cameraPrefab;
        [SerializeField]
        private Camera m_screenshotCameraPrefab;
        [SerializeField]
        private Transform m_uiConnectionParent;
        [SerializeField]
        private UIHandle m_uiHandleBar;
        [SerializeField]
        private BoxCollider m_boxCollider;

        public BoxCollider BoxCollider => m_boxCollider;

        private IUIAuraService m_auraService;
        private IDeviceSettingsService m_deviceSettingsService;
        private IProjectOpenAndCloseService m_projectOpenAndCloseService;

        [Inject]
        public void Construct(IUIAuraService auraService, IDeviceSettingsService deviceSettingsService, IProjectOpenAndCloseService projectOpenAndCloseService)
        {
            m_auraService = auraService;
            m_deviceSettingsService = deviceSettingsService;
            m_projectOpenAndCloseService = projectOpenAndCloseService;
        }

        /// <summary>
        /// Every line here dereferences an injected service, so Construct must have run first. The
        /// subscriptions live in Awake and OnDestroy, so they survive deactivation by
        /// OnUIAuraToggleRequest and can switch the object back on.
        /// </summary>
        private void Awake()
        {
            m_auraService.UIConnectionRequest += OnUIConnectionRequest;
            m_auraService.AuraConnectionRequest += OnAuraConnectionRequest;
            m_auraService.UIAuraToggleRequest += OnUIAuraToggleRequest;
            
            m_deviceSettingsService.Settings.UIAuraCubeLength.ValueChanged += OnCubeSizeChanged;
            m_deviceSettingsService.Settings.UIAuraCubeWidth.ValueChanged += OnCubeSizeChanged;
            m_projectOpenAndCloseService.OnProjectOpened += OnProjectOpened;

            InstatiateUICamera();
            // The argument is ignored; this call applies the current settings once at startup.
            OnCubeSizeChanged(0);
        }

        private void OnDestroy()
        {
            m_auraService.UIConnectionRequest -= OnUIConnectionRequest;
            m_auraService.AuraConnectionRequest -= OnAuraConnectionRequest;
            m_auraService.UIAuraToggleRequest -= OnUIAuraToggleRequest;
            
            m_deviceSettingsService.Settings.UIAuraCubeLength.ValueChanged -= OnCubeSizeChanged;
            m_deviceSettingsService.Settings.UIAuraCubeWidth.ValueChanged -= OnCubeSizeChanged;
            m_projectOpenAndCloseService.OnProjectOpened -= OnProjectOpened;
        }

        private void InstatiateUICamera()
        {
            var mainCamera = Camera.main;
            
            // Clears only the UI layer bit and leaves every other layer the main camera drew.
            mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
            SetupCamera(m_cameraPrefab, mainCamera);
            // The screenshot camera is created disabled, so it does not render each frame.
            SetupCamera(m_screenshotCameraPrefab, mainCamera).enabled = false;
        }

        private Camera SetupCamera(Camera cameraToInstantiate, Camera mainCamera)
        {
            // The new camera is parented to the main camera so it follows its pose. The copies
            // below give it the same clip range and field of view.
            var auraCamera = Instantiate(cameraToInstantiate, mainCamera.transform);

            auraCamera.farClipPlane = mainCamera.farClipPlane;
            auraCamera.nearClipPlane = mainCamera.nearClipPlane;
            auraCamera.fieldOfView = mainCamera.fieldOfView;

            return auraCamera;
        }

        private void OnAuraConnectionRequest(UIAuraMenuConnection connectingItem)
        {
            connectingItem.MonoConstructor(this);
        }
        
        private void OnUIConnectionRequest(UIAuraMenuConnection connectingItem)
        {
            // SetParent keeps the item's world pose. Aura connections skip this step and are only
            // constructed.
            connectingItem.transform.SetParent(m_uiConnectionParent);
            connectingItem.MonoConstructor(this);
        }
        
        private void OnUIAuraToggleRequest(bool toggle)
        {
            gameObject.SetActive(toggle);
        }
        
        private void OnProjectOpened()
        {
            OnCubeSizeChanged(0);
        }
        
        private void OnCubeSizeChanged(float obj)
        {
            // Both settings are read on every call, so a change to either one updates both axes;
            // the height stays fixed at 100. Width 4 and length 6 give a scale of (4, 100, 6). The
            // scale goes on the collider's transform, so that object's children scale too.
            m_boxCollider.transform.localScale = new Vector3(m_deviceSettingsService.Settings.UIAuraCubeWidth.Value, 100f, m_deviceSettingsService.Settings.UIAuraCubeLength.Value);
        }
    }
}
