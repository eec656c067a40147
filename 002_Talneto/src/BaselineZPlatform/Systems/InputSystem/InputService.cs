/*
 * Each Request or Stop method raises the matching event with its arguments unchanged, and
 * listeners such as the floating keypads do the work. No state is kept, so a request made while
 * nothing listens is dropped.
 */
using System;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.InputSystem
{
    /// <summary>
    /// Passes each input request on to the components that listen for it.
    /// </summary>
    public class InputService : IInputService
    {
        public event Action<FloatingPanelType, RectTransform, Transform, InputPanelPosition> FloatingPanelRequested;
        public event Action<Action<string>> SpeechToTextRequested;
        public event Action SpeechToTextStopped;
        public event Action<string> TextToSpeechRequested;
        public event Action TextToSpeechCancelRequested;

        public void RequestFloatingPanel(FloatingPanelType panelType, RectTransform target, Transform anchor, InputPanelPosition position)
        {
            // Every subscribed panel gets the request; each ignores types other than its own.
            FloatingPanelRequested?.Invoke(panelType, target, anchor, position);
        }

        public void RequestSpeechToText(Action<string> onTextChanged)
        {
            SpeechToTextRequested?.Invoke(onTextChanged);
        }

        public void StopSpeechToText()
        {
            SpeechToTextStopped?.Invoke();
        }

        public void RequestTextToSpeech(string text)
        {
            TextToSpeechRequested?.Invoke(text);
        }

        public void RequestTextToSpeechCancel()
        {
            TextToSpeechCancelRequested?.Invoke();
        }
    }
}
