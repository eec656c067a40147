/*
 * Drives a voice chat with an AI assistant. The record button toggles dictation into a new user
 * text box, and turning it off sends that text to the AI connection and shows the reply in a
 * second box, which is optionally spoken aloud. Speech input and output are requested through the
 * input service rather than called directly. Project load fills the assistant-type dropdown from
 * the active project's AI settings, and project close stops dictation, clears the conversation and
 * forgets the assistant key.
 */
using System.Collections.Generic;
using Talneto.BaselineZ.Platform.Core.Cloud;
using Talneto.BaselineZ.Platform.Unity.Extensions;
using Talneto.BaselineZ.Platform.Unity.UIControl.Buttons;
using Talneto.BaselineZ.Platform.Unity.Services;
using Talneto.BaselineZPlatform.Systems.AIIntegration;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Talneto.BaselineZPlatform.Systems.InputSystem.SpeechToText
{
	public class AIAssistantPanel : MonoBehaviour, IProjectLoadHandler, IProjectHandler, IProjectCloseHandler
	{
		[SerializeField]
		private ToggleButtonHelper m_recordButton;

		[SerializeField]
		private ToggleButtonHelper m_useVoiceToggle;

		[SerializeField]
		private Button m_cancelButton;

		[SerializeField]
		private TMP_Dropdown m_aiTypeDropdown;

		[SerializeField]
		private TextBox m_textBox;

		[SerializeField]
		private Transform m_textBoxParent;

		[SerializeField]
		private AIConnection m_aiConnection;

		private IInputService m_inputService;
		private IProjectLoadAndCloseEventsService m_projectLoadAndCloseEventsService;
		private IBaselineZCloudService m_cloud;
		private TextBox m_currentTextBox;
		private string m_assistantID;

		public int ProjectCloseCallbackIndex => 0;
		public int ProjectLoadCallbackIndex => 0;

		//------------------------------------------

		[Inject]
		private void Construct(
			IInputService inputService,
			IProjectLoadAndCloseEventsService projectLoadAndCloseEventsService,
			IBaselineZCloudService cloud)
		{
			m_inputService = inputService;
			m_projectLoadAndCloseEventsService = projectLoadAndCloseEventsService;
			m_cloud = cloud;
		}

		private void Awake()
		{
			m_projectLoadAndCloseEventsService.Register(this);
			m_recordButton.OnClick += OnButtonClicked;
			m_cancelButton.onClick.AddListener(OnCancelClicked);
			m_useVoiceToggle.OnClick += OnUseVoiceToggle;

			// Running close and then load resets the panel and builds the dropdown for whichever
			// project is already active when the panel wakes.
			OnProjectClose();
			OnProjectLoad();
		}

		private void OnDisable()
		{
			m_inputService.RequestTextToSpeechCancel();
		}

		private void OnDestroy()
		{
			m_projectLoadAndCloseEventsService.UnRegister(this);
			m_recordButton.OnClick -= OnButtonClicked;
			m_useVoiceToggle.OnClick -= OnUseVoiceToggle;
			m_cancelButton.onClick.RemoveListener(OnCancelClicked);
		}

		//--------------------------------------------
		//		Record Button
		//--------------------------------------------

		private async void OnButtonClicked()
		{
			// The toggle is flipped here by hand, so its new state picks the branch: on starts a
			// recording, and off finishes it and asks the AI.
			m_recordButton.SetToggle(!m_recordButton.IsToggledOn);
			if (m_recordButton.IsToggledOn)
			{
				// Stops any reply still being spoken before dictation starts. Each recording gets
				// its own text box, which the callback keeps overwriting with the latest full
				// transcript.
				m_inputService.RequestTextToSpeechCancel();
				m_currentTextBox = Instantiate(m_textBox, m_textBoxParent, false);
				m_currentTextBox.SetSource("You:");
				m_inputService.RequestSpeechToText(x => { m_currentTextBox.SetContent(x); });
			}
			else
			{
				// Blocks a new recording while the answer is awaited; it is enabled again once the
				// await returns, or throws.
				m_recordButton.Interactable = false;
				m_inputService.StopSpeechToText();

				//--------------------------------------------- AIConverastion
				var textbox = Instantiate(m_textBox, m_textBoxParent, false);
				// The dropdown index is cast straight to AssistantType, so the option order built
				// in OnProjectLoad (Default first, Assistant second) must match the enum's numeric
				// values.
				textbox.SetSource($"{(AssistantType)m_aiTypeDropdown.value} Assistant:");
				try
				{
					// The prompt is whatever text the user's box holds when recording stops. After
					// the reply arrives, the reply box becomes m_currentTextBox.
					var response = await m_aiConnection.GetResponse(m_currentTextBox.ContentText, (AssistantType)m_aiTypeDropdown.value, m_assistantID);
					textbox.SetContent(response.Message);
					m_currentTextBox = textbox;

					if (m_useVoiceToggle.IsToggledOn)
					{
						m_inputService.RequestTextToSpeech(textbox.ContentText);
					}
				}
				finally
				{
					m_recordButton.Interactable = true;
				}
			}
		}

		private void OnCancelClicked()
		{
			// Cancel only acts during a recording: it stops dictation, drops the unfinished user
			// box and resets the toggle without asking the AI.
			if (m_recordButton.IsToggledOn)
			{
				m_inputService.StopSpeechToText();
				Destroy(m_currentTextBox.gameObject);
				m_recordButton.SetToggle(false);
			}
		}

		//--------------------------------------------
		//		AI Assistant
		//--------------------------------------------

		private void OnUseVoiceToggle()
		{
			m_useVoiceToggle.SetToggle(!m_useVoiceToggle.IsToggledOn);
			if (!m_useVoiceToggle.IsToggledOn)
			{
				m_inputService.RequestTextToSpeechCancel();
			}
		}

		//--------------------------------------------
		//		IProjectLoadHandler
		//--------------------------------------------

		public void OnProjectLoad()
		{
			List<TMP_Dropdown.OptionData> options = new()
			{
				new TMP_Dropdown.OptionData(AssistantType.Default.ToString())
			};

			// Without an active project or AI settings, only Default is offered, and m_assistantID
			// keeps the empty value set by OnProjectClose. An empty assistant key also leaves
			// Default as the only option.
			var project = m_cloud.Projects.ActiveProject;
			if (project?.AiSettings != null)
			{
				m_assistantID = project.AiSettings.AssistantKey;
				if (!string.IsNullOrEmpty(m_assistantID))
				{
					options.Add(new TMP_Dropdown.OptionData(AssistantType.Assistant.ToString()));
				}
			}

			m_aiTypeDropdown.options = options;
		}

		//--------------------------------------------
		//		IProjectCloseHandler
		//--------------------------------------------

		public void OnProjectClose()
		{
			m_inputService.StopSpeechToText();
			m_recordButton.SetToggle(false);
			m_textBoxParent.DestroyChildren();
			m_assistantID = string.Empty;
		}
	}
}
