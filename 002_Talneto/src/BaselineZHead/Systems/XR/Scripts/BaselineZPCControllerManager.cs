/*
 * Chooses which of two PC player controllers is enabled: the keyboard-and-controller player or the
 * keyboard-and-mouse player. A controller is enabled only in the room scene and according to the
 * controller type in the device settings. Both start disabled in Awake and are evaluated again
 * whenever that setting or the active scene changes.
 */
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZHead.ControllerInput;
using Talneto.BaselineZPlatform.Systems.MenuPanels.SettingsPanel.Scripts;
using NaughtyAttributes;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR.Management;
using Zenject;

namespace Talneto.BaselineZHead.Systems.XR.Scripts
{
	public class BaselineZPCControllerManager : MonoBehaviour
	{
		[SerializeField, Scene]
		private string m_roomScene;

		[SerializeField]
		private OpenXRPlayer m_playerMouseController;

		[SerializeField]
		private OpenXRPCControllerPlayer m_playerController;

		private IDeviceSettingsService m_deviceSettingsService;
		private BaselineZInputSettings m_baselineZInputSettings;

		[Inject]
		private void Construct(IDeviceSettingsService deviceSettingsService, BaselineZInputSettings baselineZInputSettings)
		{
			m_deviceSettingsService = deviceSettingsService;
			m_baselineZInputSettings = baselineZInputSettings;
		}

		/// <summary>
		/// Needs Construct to have run first, because the settings service is used here; the direct
		/// call applies the current setting at start.
		/// </summary>
		private void Awake()
		{
			m_playerMouseController.enabled = false;
			m_playerController.enabled = false;

			m_deviceSettingsService.Settings.ControllerTypeSetting.ValueChanged += OnControllerChanged;
			SceneManager.activeSceneChanged +=  OnActiveSceneChanged;
			OnControllerChanged(m_deviceSettingsService.Settings.ControllerTypeSetting.Value);
		}

		private void OnDestroy()
		{
			m_deviceSettingsService.Settings.ControllerTypeSetting.ValueChanged -= OnControllerChanged;
			SceneManager.activeSceneChanged -= OnActiveSceneChanged;
		}

		private void OnActiveSceneChanged(Scene replaced, Scene next)
		{
			OnControllerChanged(m_deviceSettingsService.Settings.ControllerTypeSetting.Value);
		}

		private void OnControllerChanged(int controllerType)
		{
			bool isAtTheRoomScene = SceneManager.GetActiveScene().name == m_roomScene;
			// If the setting has no matching info, both components keep their current enabled
			// state. Outside the room scene both are disabled, and at most one is enabled at a
			// time.
			if (m_baselineZInputSettings.TryGetInfo(controllerType, out InputTypeInfo inputTypeInfo))
			{
				m_playerController.enabled = isAtTheRoomScene && inputTypeInfo.Type == InputType.KeyboardAndController;
				m_playerMouseController.enabled = isAtTheRoomScene && inputTypeInfo.Type == InputType.KeyboardAndMouse;
			}
		}
	}
}
