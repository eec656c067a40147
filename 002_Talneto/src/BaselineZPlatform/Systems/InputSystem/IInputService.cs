using System;
using UnityEngine;

namespace Talneto.BaselineZPlatform.Systems.InputSystem
{
    /// <summary>
    /// Carries the requests for the input that is not typed on a keyboard: the floating keypads,
    /// dictation and reading text aloud. The components that do the work listen to its events.
    /// </summary>
    public interface IInputService
    {
        /// <summary>
        /// A keypad of the type is asked for the target field, placed at the position beside the
        /// anchor (the target itself where the anchor is null).
        /// </summary>
        event Action<FloatingPanelType, RectTransform, Transform, InputPanelPosition> FloatingPanelRequested;

        /// <summary>
        /// Dictation is asked for; the callback gets the whole text so far at each update.
        /// </summary>
        event Action<Action<string>> SpeechToTextRequested;

        event Action SpeechToTextStopped;

        event Action<string> TextToSpeechRequested;

        event Action TextToSpeechCancelRequested;

        void RequestFloatingPanel(FloatingPanelType panelType, RectTransform target, Transform anchor, InputPanelPosition position);

        void RequestSpeechToText(Action<string> onTextChanged);

        void StopSpeechToText();

        void RequestTextToSpeech(string text);

        void RequestTextToSpeechCancel();
    }
}
