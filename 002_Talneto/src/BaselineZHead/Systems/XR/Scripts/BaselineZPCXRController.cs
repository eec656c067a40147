/*
 * Switches a desktop build between flat-screen and XR viewing through the XR management loader.
 * Awake stops XR first and starts it again only when m_disableXROnAwake is off. After that,
 * Shift+H toggles XR, but only in the VR-compatible scene. Starting records the camera pose as the
 * flat-screen default and sets the shared XR mode to VR or Immersa. Stopping sets the mode to
 * Disabled and restores that pose, which OnPlayerReset also reapplies.
 */
using Talneto.BaselineZ.Platform.Unity.Services.Interfaces;
using Talneto.BaselineZ.Platform.Unity.Utils;
using Talneto.BaselineZHead.Systems.ControllerInput;
using NaughtyAttributes;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR.Management;
using UnityEngine.XR.OpenXR;
using Zenject;

namespace Talneto.BaselineZHead.Systems.XR.Scripts
{
	public class BaselineZPCXRController : MonoBehaviour
	{
		[SerializeField]
		private Vector3 m_defaultPCCameraPosition =  Vector3.zero;
		
		[SerializeField]
		private Vector3 m_defaultPCCameraRotation = Vector3.zero;

		[SerializeField]
		private bool m_disableXROnAwake = true;

		[SerializeField, Scene]
		private string m_vrCompatibleScene;

		[SerializeField]
		private ControllerHandManager m_controllerHandManager;

		private Camera m_mainCamera;
		private XRManagerSettings m_xrManager;
		private IPCXRService m_pcXRService;
		private IDeviceSettingsService m_deviceSettingsService;

		[Inject]
		private void Construct(IPCXRService pcXRService, IDeviceSettingsService deviceSettingsService)
		{
			m_pcXRService = pcXRService;
			m_deviceSettingsService = deviceSettingsService;
		}

		private async void Awake()
		{
			m_deviceSettingsService.PlayerReset += OnPlayerReset;
			
			m_xrManager = XRGeneralSettings.Instance.Manager;
			m_mainCamera = UnityEngine.Camera.main;
			// StartXR runs only after the stop loop has finished restoring the camera.
			await StopXR();

			if (!m_disableXROnAwake)
			{
				StartXR();
			}
		}

		private void Update()
		{
			if (m_pcXRService.ActiveXRMode == XRMode.Disabled && !Cursor.visible)
			{
				Cursor.visible = true;	
			}
			
			if (SceneManager.GetActiveScene() != SceneManager.GetSceneByName(m_vrCompatibleScene))
			{
				return;
			}

			if (UnityEngine.Input.GetKey(KeyCode.LeftShift) || UnityEngine.Input.GetKey(KeyCode.RightShift))
			{
				if (UnityEngine.Input.GetKeyDown(KeyCode.H))
				{
					// The stop is not awaited here, so its camera loop keeps running over later
					// frames.
					if (m_xrManager.isInitializationComplete)
						StopXR();
					
					else
						StartXR();
				}
			}
		}

		private void OnDestroy()
		{
			m_deviceSettingsService.PlayerReset -= OnPlayerReset;
		}

		/// <summary>
		/// Only flips the service's mode between VR and Disabled; the XR loader is not touched.
		/// </summary>
		[Button]
		private void TestPCVR()
		{
			m_pcXRService.ActiveXRMode = m_pcXRService.ActiveXRMode == XRMode.VR ? XRMode.Disabled : XRMode.VR;
		}

		[Button]
		private void TestImmersa()
		{
			m_pcXRService.ActiveXRMode = m_pcXRService.ActiveXRMode == XRMode.Immersa ? XRMode.Disabled : XRMode.Immersa;
		}

		private void StartXR()
		{
			m_defaultPCCameraPosition = m_mainCamera.transform.position;
			m_defaultPCCameraRotation = m_mainCamera.transform.eulerAngles;

			// A null activeLoader afterwards means no loader started; the mode is then left as it
			// was.
			m_xrManager.InitializeLoaderSync();

			if (m_xrManager.activeLoader == null)
			{
				DebugTools.LogError("Initializing XR Failed. Check Editor or Player log for details.");
			}
			else
			{
				m_xrManager.StartSubsystems();
				string runtimeName = OpenXRRuntime.name;
				
				// Monado + Collabora = Immersa device
				m_pcXRService.ActiveXRMode = runtimeName.Contains("Monado") && runtimeName.Contains("Collabora") ? XRMode.Immersa : XRMode.VR;
			}

			// Controllers or hands are shown even when loader initialization failed.
			if (m_controllerHandManager != null)
			{
				m_controllerHandManager.ShowControllersOrHands = true;
			}
		}

		private async Task StopXR()
		{
			m_xrManager.StopSubsystems();
			m_xrManager.DeinitializeLoader();

			// Each child camera gets back a 60 degree field of view and the screen's aspect ratio.
			foreach (var cameraChild in m_mainCamera.gameObject.GetComponentsInChildren<Camera>())
			{
				cameraChild.fieldOfView = 60;
				cameraChild.ResetAspect();
			}
						
			m_pcXRService.ActiveXRMode = XRMode.Disabled;

			//WorkAround because sometimes when disabling XR the camera position get slightly off from the initial position or the position on the headset.
			
			// XR started again meanwhile takes the camera over, and ends the workaround.
			while (m_mainCamera.transform.position != m_defaultPCCameraPosition && !m_xrManager.isInitializationComplete)
			{
				// Each pass sets the default pose again and waits 50 ms. For example, with a
				// default of zero and the camera left at (0, 1.6, 0), the pose is reset and
				// checked again until the two match or XR comes back.
				m_mainCamera.transform.position = m_defaultPCCameraPosition;
				m_mainCamera.transform.eulerAngles = m_defaultPCCameraRotation;
				await Task.Delay(50);	
			}
			
			// Hands and controllers are hidden only if XR was not restarted during the wait.
			if (m_controllerHandManager != null && !m_xrManager.isInitializationComplete)
			{
				m_controllerHandManager.ShowControllersOrHands = false;
			}
		}

		private void OnPlayerReset()
		{
			m_mainCamera.transform.position = m_defaultPCCameraPosition;
			m_mainCamera.transform.eulerAngles = m_defaultPCCameraRotation;
		}
	}
}
