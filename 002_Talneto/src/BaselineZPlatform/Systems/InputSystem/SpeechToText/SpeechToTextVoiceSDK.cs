/*
 * Serves the input service's speech-to-text requests with a dictation service and streams the
 * running transcript to the requester's callback. A request remembers whether the shared
 * microphone recorder was running, stops it, hooks the dictation events and activates dictation. A
 * stop reverses these steps and puts the recorder back in its earlier state. Finished utterances
 * are kept and joined by a separator, while the in-progress partial text is appended after them
 * for display only.
 */
using System;
using System.Text;
using Talneto.BaselineZ.Platform.Unity.Microphone;
using Meta.WitAi.Dictation;
using Zenject;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.InputSystem.SpeechToText
{
    public class SpeechToTextVoiceSDK : MonoBehaviour
    {
        [SerializeField]
        private DictationService m_dictationService;

        [SerializeField]
        private int linesBetweenActivations = 2;

        [Multiline]
        [SerializeField]
        private string activationSeparator = string.Empty;

        private StringBuilder m_text;
        private string m_activeText;
        private StringBuilder m_separator;
        private IInputService m_inputService;
        private IMicrophoneService m_microphoneService;
        private Action<string> m_inputTextAction;
        private bool m_isMicRecording;

        //--------------------------------------------

        [Inject]
        private void Construct(IInputService inputService, IMicrophoneService microphoneService)
        {
            m_inputService = inputService;
            m_microphoneService = microphoneService;
        }

        private void Awake()
        {
            m_inputService.SpeechToTextRequested += OnSpeechToTextRequested;
            m_inputService.SpeechToTextStopped += OnSpeechToTextStopped;
            m_text = new StringBuilder();
            m_separator = new StringBuilder();
            // With 2 lines and activationSeparator "--", the separator is two newlines followed by
            // "--". With 0 lines and an empty string it is empty, and utterances run together.
            for(int i=0; i < linesBetweenActivations; i++)
            {
                m_separator.AppendLine();
            }

            if (!string.IsNullOrEmpty(activationSeparator))
            {
                m_separator.Append(activationSeparator);
            }
        }

        private void OnDestroy()
        {
            m_inputService.SpeechToTextRequested -= OnSpeechToTextRequested;
            m_inputService.SpeechToTextStopped -= OnSpeechToTextStopped;
        }

        private void OnSpeechToTextRequested(Action<string> action)
        {
            m_inputTextAction = action;
            // The recorder is stopped while dictation uses the microphone. Its earlier state is
            // saved so OnSpeechToTextStopped can restart it.
            m_isMicRecording = m_microphoneService.GetRecorder.IsRecording;
            m_microphoneService.GetRecorder.StopRecording();
            m_dictationService.DictationEvents.OnFullTranscription.AddListener(OnFullTranscription);
            m_dictationService.DictationEvents.OnPartialTranscription.AddListener(OnPartialTranscription);
            m_dictationService.Activate();
        }

        private void OnSpeechToTextStopped()
        {
            if(m_isMicRecording)
            {
                m_microphoneService.GetRecorder.StartRecording();
            }
            else
            {
                m_microphoneService.GetRecorder.StopRecording();
            }
            m_dictationService.Deactivate();
            m_dictationService.DictationEvents.OnFullTranscription.RemoveListener(OnFullTranscription);
            m_dictationService.DictationEvents.OnPartialTranscription.RemoveListener(OnPartialTranscription);
            // Clearing the committed text and the callback means the next request starts a fresh
            // transcript.
            m_text = new StringBuilder();
            m_inputTextAction = null;
        }

        private void OnFullTranscription(string text)
        {
            // A full transcription supersedes the partial one, so the partial is cleared before
            // the final text is committed; otherwise the same words would show twice.
            m_activeText = string.Empty;
            if (m_text.Length > 0)
            {
                m_text.Append(m_separator);
            }

            m_text.Append(text);
            OnTranscriptionUpdated();
        }

        private void OnPartialTranscription(string text)
        {
            m_activeText = text;
            OnTranscriptionUpdated();
        }

        private void OnTranscriptionUpdated()
        {
            StringBuilder outText = new StringBuilder();
            // Committed "turn left" with partial "then" produces "turn left", the separator, then
            // "then". The partial is never stored in m_text.
            outText.Append(m_text);

            if (!string.IsNullOrEmpty(m_activeText))
            {
                if (outText.Length > 0)
                {
                    outText.Append(m_separator);
                }

                if (!string.IsNullOrEmpty(m_activeText))
                {
                    outText.Append(m_activeText);
                }
            }

            m_inputTextAction?.Invoke(outText.ToString());
        }
    }
}
