/*
 * Represents one switchable world to the world transition service. It registers itself on Awake
 * and unregisters on OnDestroy. It keeps its GameObject active only when it is the wanted world
 * and neither passthrough mode nor colocation is active. When the service reaches the middle of a
 * transition that targets this container, it applies the world's scene light state and render
 * settings and sets the main camera's culling mask. The serialized fields hold the world's
 * identifiers and options, which other code reads through the properties.
 */
using System.Linq;
using Talneto.BaselineZ.Platform.Unity.Settings;
using Talneto.BaselineZPlatform.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZPlatform.Systems.Colocation;
using Talneto.BaselineZPlatform.Systems.Rendering;
using NaughtyAttributes;
using UnityEngine;
using Zenject;

namespace Talneto.BaselineZ.HEAD.WorldTransition
{
    [RequireComponent( typeof( SceneContext ) )]
    public class WorldContainer : MonoBehaviour
    {
        [InfoBox( "ID of the world, used for serialization. Don't change once set.", EInfoBoxType.Normal )]
        [SerializeField] private string m_worldName = "World1";
        
        [InfoBox( "Name of the world as shown to the user. Changable", EInfoBoxType.Normal )]
        [SerializeField] private string m_uiWorldName = "Geo House";

        [SerializeField] private bool m_isUserSelectable;
        [SerializeField] private bool m_isVisibleAtStart;
        [SerializeField] private bool m_hasFloor = true;
        [SerializeField] private bool m_directionalLightEnabled = true;
        [SerializeField] private RenderSettingsWrapper m_renderSettingsWrapper;
        [SerializeField] bool m_overrideDefaultCameraLayers = false;
        [SerializeField] bool m_forcePlayerReset = false;
        /// <summary>
        /// ShowIf shows the mask in the inspector only while the override flag is set.
        /// </summary>
        [SerializeField, ShowIf(nameof(m_overrideDefaultCameraLayers))] LayerMask m_overrideMask;
        
        public string WorldName => m_worldName;
        public string UIWorldName => m_uiWorldName;
        public bool IsUserSelecable => m_isUserSelectable;
        public bool IsVisibleAtStart => m_isVisibleAtStart;
        public bool HasFloor => m_hasFloor;
        public bool ForcePlayerReset => m_forcePlayerReset;

        private IWorldTransitionService m_worldTransitionService;
        private IColocationService m_colocationService;
        private Platform.Unity.Settings.CameraRenderSettings m_renderSettings;

        [Inject]
        private void Construct(IWorldTransitionService worldTransitionService,IColocationService colocationService, global::Talneto.BaselineZ.Platform.Unity.Settings.CameraRenderSettings cameraRenderSettings)
        {
            m_worldTransitionService = worldTransitionService;
            m_colocationService = colocationService;
            m_renderSettings = cameraRenderSettings;
        }

        public void Awake()
        {
            // Subscribing in Awake instead of OnEnable keeps these handlers attached while the
            // object deactivates itself below, so a later toggle can reactivate it.
            m_worldTransitionService.OnMiddleTransition += MiddleTransition;
            m_worldTransitionService.PassthroughModeToggled += OnPassthroughModeToggled;
            
            m_colocationService.ColocationActiveChanged += OnColocationChanged;
            
            
            // The starting state is visible only when marked visible at start and neither
            // passthrough nor colocation is active.
            gameObject.SetActive(m_isVisibleAtStart && !m_worldTransitionService.IsInPassthroughMode && !m_colocationService.IsColocationActive);
            m_worldTransitionService.Register( this );
        }

        public void OnDestroy()
        {
            m_worldTransitionService.OnMiddleTransition -= MiddleTransition;
            m_worldTransitionService.PassthroughModeToggled -= OnPassthroughModeToggled;
            
            m_colocationService.ColocationActiveChanged -= OnColocationChanged;
            
            m_worldTransitionService.Unregister( this );
        }

        /// <summary>
        /// The Button attribute also lets this run from the inspector.
        /// </summary>
        [Button( "Apply render settings" )]
        private void ApplySceneRenderSettings()
        {
            // This searches inactive objects too, in instance ID order, for the first Light tagged
            // SceneLight. Without one, only the render settings are applied.
            var light = FindObjectsByType< Light >( FindObjectsInactive.Include, FindObjectsSortMode.InstanceID )
                .FirstOrDefault( x => x.CompareTag( "SceneLight" ) );
            if ( light != null ) {
                light.enabled = m_directionalLightEnabled;
            }
            // The wrapper is optional. When it is unset, the render settings are left as they are.
            m_renderSettingsWrapper?.SetRenderSettingsFromWrapper();
        }

        private void MiddleTransition( TransitionParameters parameters )
        {
            // Every subscribed container receives this event, and only the transition's target
            // applies its settings.
            if( parameters.ContainerTo == this )
            {
                ApplySceneRenderSettings();
                ApplyCameraSettings();
            }
        }

        private void ApplyCameraSettings()
        {
            // Camera.main is the camera tagged MainCamera.
            var camera = Camera.main;
            if (m_overrideDefaultCameraLayers)
            {
                camera.cullingMask = m_overrideMask;
            }
            else
            {
                // Without the override, the mask comes from the injected camera render settings.
                camera.cullingMask = m_renderSettings.Mask;
            }
        }

        private void OnColocationChanged(bool e)
        {
            // The shared handler reads the colocation state from the service, so the event
            // argument is not needed.
            OnPassthroughModeToggled( m_worldTransitionService.IsInPassthroughMode );
        }


        private void OnPassthroughModeToggled(bool isOn)
        {
            // Example: current world with passthrough off and colocation inactive means active.
            // Failing any of the three means inactive.
            gameObject.SetActive(m_worldTransitionService.CurrentWorld == this && !isOn && !m_colocationService.IsColocationActive);
        }

        public void SetGetGameObjectState(bool state)
        {
            // The caller's requested state still yields to passthrough and colocation, which force
            // the object inactive.
            gameObject.SetActive(state && !m_worldTransitionService.IsInPassthroughMode && !m_colocationService.IsColocationActive);
        }
    }
}
