/*
 * Feeds XR controller input into an animator for controller models when OVRManager is not
 * initialized. Each frame, Update polls the XR input devices until the controller models are
 * marked initialized. It then writes the device's buttons, stick and analog values to animator
 * float parameters. An inspector button applies ManualControllerType, which hides all six models
 * and sets the initialized flag so that polling stops.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.XR;

namespace Talneto.BaselineZHead.Systems.XR
{
	public class OpenXROculusControllerHelper : MonoBehaviour
	{
		[EnumFlags]
		protected ControllerType ManualControllerType;

		public GameObject m_modelOculusTouchRiftLeftController;
		public GameObject m_modelOculusTouchRiftRightController;
		public GameObject m_modelOculusTouchQuest2LeftController;
		public GameObject m_modelOculusTouchQuest2RightController;
		public GameObject m_modelViveLeftController;
		public GameObject m_modelViveRightController;

		private Animator m_animator;
		private bool m_controllerModelsInitialized;
		private ControllerType m_activeControllerType = ControllerType.Quest2;
		/// <summary>
		/// Reused by every device poll instead of allocating a new list each frame.
		/// </summary>
		private List<InputDevice> m_lastDevices = new List<InputDevice>();
		
		private InputDevice m_inputDevice;
		private Dictionary<string, ControllerType> m_controllerNameToType = new Dictionary<string, ControllerType>()
		{
			{ "Rift", ControllerType.Rift },
			{ "Touch", ControllerType.Quest2 },
			{ "Vive", ControllerType.Vive },
		};

		/// <summary>
		/// Numbering starts at 1, so the default value 0 names no controller.
		/// </summary>
		protected enum ControllerType
		{
			QuestAndRiftS = 1,
			Rift = 2,
			Quest2 = 3,
			Vive = 4
		};

		[Button("Set override controllers")]
		private void SetControllerModelManual()
		{
			InitializeControllerModels(ManualControllerType);
		}

		private void Awake()
		{
			if (OVRManager.OVRManagerinitialized)
				return;
		}

		/// <summary>
		/// Does nothing while OVRManager is initialized; otherwise the device poll runs before the
		/// animator update in the same frame.
		/// </summary>
		private void Update()
		{	
			if(OVRManager.OVRManagerinitialized)
				return;
			
			TryGetControllerType();
			UpdateAnimator();
		}

		private void TryGetControllerType()
		{
			if (m_controllerModelsInitialized)
			{
				return;
			}

			//Get all avaliable devices in the XR setup.
			InputDevices.GetDevices(m_lastDevices);

			// Looks for the first polled device flagged as right-handed.
			m_lastDevices.FirstOrDefault(x => x.characteristics.HasFlag(InputDeviceCharacteristics.Right));
		}
		
		/// <summary>
		/// Hides all six models and sets the flag that makes TryGetControllerType return early from
		/// then on, then hands over to SetControllerModelAndAnimator.
		/// </summary>
		private void InitializeControllerModels(ControllerType type)
		{
			m_activeControllerType = type;

			m_modelOculusTouchRiftLeftController.SetActive(false);
			m_modelOculusTouchRiftRightController.SetActive(false);

			m_modelOculusTouchQuest2LeftController.SetActive(false);
			m_modelOculusTouchQuest2RightController.SetActive(false);

			m_modelViveLeftController.SetActive(false);
			m_modelViveRightController.SetActive(false);

			m_controllerModelsInitialized = true;

			SetControllerModelAndAnimator();
		}

		private void UpdateAnimator()
		{
			// Without an animator there are no parameters to drive, so reading input is skipped.
			if (m_animator == null)
			{
				return;
			}

			// A failed read leaves the out value at its default, so a missing feature shows up as
			// released (false) or 0.
			m_inputDevice.TryGetFeatureValue(CommonUsages.primaryButton, out bool primaryButton);

			m_inputDevice.TryGetFeatureValue(CommonUsages.secondaryButton, out bool secondaryButton);

			m_inputDevice.TryGetFeatureValue(CommonUsages.menuButton, out bool menuButton);

			m_inputDevice.TryGetFeatureValue(CommonUsages.primary2DAxis, out Vector2 primary2DAxis);

			m_inputDevice.TryGetFeatureValue(CommonUsages.trigger, out float trigger);

			m_inputDevice.TryGetFeatureValue(CommonUsages.grip, out float grip);

			// Change the animator parameters.
			m_animator.SetFloat("Button 1", primaryButton ? 1f : 0f);
			// Buttons become 0 or 1: holding the secondary button sets "Button 2" to 1, and
			// releasing it sets 0.
			m_animator.SetFloat("Button 2", secondaryButton ? 1f : 0f);
			m_animator.SetFloat("Button 3", menuButton ? 1f : 0f);
			m_animator.SetFloat("Joy X", primary2DAxis.x);
			m_animator.SetFloat("Joy Y", primary2DAxis.y);
			m_animator.SetFloat("Trigger", trigger);
			m_animator.SetFloat("Grip", grip);
		}

		private void SetControllerModelAndAnimator()
		{
		}
	}
}
