/*
 * Connects device settings and scene events to the Igloo player and camera. Awake subscribes to
 * setting changes, scene load and unload, and player reset, then freezes the player and applies
 * the current controller and smoothing values; OnDestroy removes the same subscriptions. The
 * player is unfrozen only while the scene named by m_sceneToLoadIgloo is loaded. Stereo mode and
 * eye distance are reapplied together, after a short delay, whenever either setting reports an
 * update. Project load, project close and a player reset all teleport the player back to the
 * origin.
 */
using System.Threading.Tasks;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.Scripts.Controllers;
using Talneto.BaselineZHead.Scripts.UI;
using Talneto.BaselineZPlatform.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.MenuPanels.SettingsPanel.Scripts;
using DG.Tweening;
using Igloo;
using Igloo.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using NaughtyAttributes;

namespace Talneto.BaselineZHead.Scenes.PC.Igloo
{
    public class IglooSceneManager : MonoBehaviour, IProjectLoadHandler, IProjectHandler, IProjectCloseHandler
    {
        [SerializeField, Scene] private string m_sceneToLoadIgloo;
        [SerializeField] private PlayerManager m_playerManager;
        [SerializeField] private IglooCameraManager m_cameraManager;

        /// <summary>
        /// SmoothTime used when pointer smoothing is switched off, in place of the configured
        /// smoothing value.
        /// </summary>
        private float m_iglooDisabledSmoothingValue = 10000;
    
        private bool m_iglooActive = false;

        private IDeviceSettingsService m_deviceSettingsService;
        private IProjectLoadAndCloseEventsService m_projectLoadAndCloseEventsService;
        private BaselineZInputSettings m_inputSettings;
    
        private ICE.ICEBridge m_bridge = null; 
    
        //Register an index for the order function calling. 0 means first function called.
        public int ProjectLoadCallbackIndex => 0;
        public int ProjectCloseCallbackIndex => 0;

        /// <summary>
        /// Awake reads all three fields, so injection has to happen before Awake runs.
        /// </summary>
        [Inject]
        private void Construct(IDeviceSettingsService deviceSettingsService, IProjectLoadAndCloseEventsService projectLoadAndCloseEventsService, BaselineZInputSettings inputSettings)
        {
            m_deviceSettingsService = deviceSettingsService;
            m_projectLoadAndCloseEventsService = projectLoadAndCloseEventsService;
            m_inputSettings = inputSettings;
        }

        private void Awake() 
        {
            m_projectLoadAndCloseEventsService.Register(this);
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;

            m_deviceSettingsService.Settings.ControllerTypeSetting.ValueChanged += SetPlayerInput;
            m_deviceSettingsService.Settings.EyeDistance.ValueChanged += OnEyeDistanceChanged;
            m_deviceSettingsService.Settings.StereoMode.ValueChanged += OnStereoModeChanged;
            m_deviceSettingsService.Settings.PointerSmoothingEnabledSetting.ValueChanged += OnPointerSmoothingEnabledChanged;
            m_deviceSettingsService.Settings.PointerSmoothingSetting.ValueChanged += OnPointerSmoothingChanged;
            m_deviceSettingsService.Settings.StereoMode.SettingUpdated += OnStereoSettingUpdated;
            m_deviceSettingsService.Settings.EyeDistance.SettingUpdated += OnStereoSettingUpdated;
            m_deviceSettingsService.PlayerReset += OnIglooPlayerReset;
        
            // Starts frozen with the crosshair hidden; OnSceneLoaded lifts this once the Igloo
            // scene is loaded.
            DisableIglooPlayer(true);
            SetPlayerInput(m_deviceSettingsService.Settings.ControllerTypeSetting.Value);
            // Applies the current values once here, covering the time before any ValueChanged
            // event fires.
            OnPointerSmoothingEnabledChanged(m_deviceSettingsService.Settings.PointerSmoothingEnabledSetting.Value);
            OnPointerSmoothingChanged(m_deviceSettingsService.Settings.PointerSmoothingSetting.Value);
            m_bridge = ICE.ICEBridge.Instance;
        }

        private void Start()
        {
            // Stereo is first applied from Start, through the same delayed path used for setting
            // updates.
            OnStereoSettingUpdated();
        }

        private void Update() 
        {
            if(m_inputSettings.TryGetInfo(m_deviceSettingsService.Settings.ControllerTypeSetting.Value, out InputTypeInfo inputTypeInfo))
            {
            }
        }

        private void OnDestroy() 
        {
            m_projectLoadAndCloseEventsService.UnRegister(this);
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;

            m_deviceSettingsService.Settings.ControllerTypeSetting.ValueChanged -= SetPlayerInput;
            m_deviceSettingsService.Settings.EyeDistance.ValueChanged -= OnEyeDistanceChanged;
            m_deviceSettingsService.Settings.StereoMode.ValueChanged -= OnStereoModeChanged;
            m_deviceSettingsService.Settings.PointerSmoothingEnabledSetting.ValueChanged -= OnPointerSmoothingEnabledChanged;
            m_deviceSettingsService.Settings.PointerSmoothingSetting.ValueChanged -= OnPointerSmoothingChanged;
            m_deviceSettingsService.Settings.StereoMode.SettingUpdated -= OnStereoSettingUpdated;
            m_deviceSettingsService.Settings.EyeDistance.SettingUpdated -= OnStereoSettingUpdated;
            m_deviceSettingsService.PlayerReset -= OnIglooPlayerReset;
        }

        private async void OnStereoSettingUpdated()
        {
            // Each update schedules its own reapply after 100 ms, so two quick updates give two
            // reapplications, each reading the values stored at that moment.
            await Task.Delay(100);
            // Mode is applied before distance; both handlers push the IPD only while stereo is on.
            OnStereoModeChanged(m_deviceSettingsService.Settings.StereoMode.Value);
            OnEyeDistanceChanged(m_deviceSettingsService.Settings.EyeDistance.Value);
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode) 
        {
            if(scene.name == m_sceneToLoadIgloo)
            {
                DisableIglooPlayer(false);
                // Reapplies rotation input from the current controller setting on entering the
                // scene.
                SetPlayerInput(m_deviceSettingsService.Settings.ControllerTypeSetting.Value);
            }
        }

        private void OnSceneUnloaded(Scene scene) 
        {
            if(scene.name == m_sceneToLoadIgloo)
            {
                DisableIglooPlayer(true);
            }
        }

        /// <summary>
        /// Passing true freezes the player and hides the crosshair; passing false unfreezes the
        /// player and shows it again.
        /// </summary>
        private void DisableIglooPlayer(bool freezePlayer)
        {
            m_iglooActive = !freezePlayer;
            m_playerManager.PlayerFrozen = freezePlayer;
            m_playerManager.crosshair.ForceHide(freezePlayer);
        }

        private void SetPlayerInput(int input)
        {
            // An input id without an entry in m_inputSettings leaves rotationInput unchanged.
            if(m_inputSettings.TryGetInfo(input, out InputTypeInfo inputTypeInfo))
            {
                // Keyboard or no input gives NONE; any other known type gives MIXED.
                if(inputTypeInfo.Type == InputType.Keyboard || inputTypeInfo.Type == InputType.None)
                {
                    m_playerManager.rotationInput = PlayerManager.ROTATION_INPUT.NONE;
                }
                else
                {
                    m_playerManager.rotationInput = PlayerManager.ROTATION_INPUT.MIXED;
                }
            }
        }
    
        private void OnStereoModeChanged(bool state)
        {
            m_cameraManager.SetStereoState(state);
            // Turning stereo on also pushes the stored eye distance; turning it off leaves the IPD
            // as it was.
            if(state) m_cameraManager.SetIPD(m_deviceSettingsService.Settings.EyeDistance.Value);
        }
    
        private void OnEyeDistanceChanged(float value)
        {
            // Eye distance changes are not applied while stereo is off; OnStereoModeChanged picks
            // up the stored value when stereo is next enabled.
            if(m_deviceSettingsService.Settings.StereoMode.Value)
                m_cameraManager.SetIPD(value);
        }
    
        private void OnPointerSmoothingEnabledChanged(bool enabled)
        {
            // The bool argument is not used; SmoothTime is recomputed from both stored settings.
            OnPointerSmoothingChanged(m_deviceSettingsService.Settings.PointerSmoothingSetting.Value);
        }

        private void OnPointerSmoothingChanged(float value)
        {
            // Reads both stored settings rather than its argument, so both handlers give the same
            // result. For example, with smoothing disabled, SmoothTime becomes 10000 whatever the
            // slider value is.
            m_playerManager.SmoothTime = m_deviceSettingsService.Settings.PointerSmoothingEnabledSetting.Value ? m_deviceSettingsService.Settings.PointerSmoothingSetting.Value : m_iglooDisabledSmoothingValue;
        }

        private void OnIglooPlayerReset()
        {
            ResetPlayer();
        }
    
        public void OnProjectLoad()
        {
            ResetPlayer();
        }
        public void OnProjectClose()
        {
            ResetPlayer();
        }
        [Button]
        public void ResetPlayer()
        {
            // Moves the player to the world origin. It is called for project load, project close
            // and device-settings reset, and it is also shown as an inspector button.
            m_playerManager.Teleport(Vector3.zero);
        }
    }
}
