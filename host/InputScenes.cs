// The room's input objects, as its scene and prefabs hold them: the numeric and letter keypads, an
// input field that asks for the letter keypad, dictation and the speaker, and the AI assistant's panel.
using Meta.WitAi.Dictation;
using Meta.WitAi.TTS.Utilities;
using Talneto.BaselineZHead.Systems.InputSystems.Numerical;
using Talneto.BaselineZHead.Systems.Modeling.ModelingMenu;
using Talneto.BaselineZPlatform.Systems.AIIntegration;
using Talneto.BaselineZPlatform.Systems.InputSystem;
using Talneto.BaselineZPlatform.Systems.InputSystem.SpeechToText;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the speech object, both keypads and a name field, then the assistant panel. Each
        /// keypad's extra keys are added to the Panel node that Keypad returns, so they sit beside
        /// the character keys.
        /// </summary>
        private static void BuildInput()
        {
            var speech = new GameObject("Speech");
            // The dictation service and the speaker go on the same Speech object as the components
            // that are given them.
            Set(speech.AddComponent<SpeechToTextVoiceSDK>(), "m_dictationService", speech.AddComponent<DictationService>());
            Set(speech.AddComponent<TextToSpeechVoiceSDK>(), "m_ttsSpeaker", speech.AddComponent<TTSSpeaker>());

            // Ten character keys, 0 to 9. The dot, minus, backspace and done keys follow as
            // separate components under the same Panel node.
            var keypad = Keypad<NumericalInputPanel>("NumericKeypad", "0123456789");
            Key<NumericalPanelDotButton>(keypad, "Dot");
            Key<NumericalPanelMinusButton>(keypad, "Minus");
            Key<NumericalPanelBackspaceButton>(keypad, "Backspace");
            Key<NumericalPanelDoneButton>(keypad, "Done");
            // Twenty-seven keys: A to Z and a space. The T : NumericalInputPanel constraint means
            // LetterInputPanel derives from NumericalInputPanel.
            keypad = Keypad<LetterInputPanel>("LetterKeypad", "ABCDEFGHIJKLMNOPQRSTUVWXYZ ");
            // The letter keypad reuses the numeric backspace key. Its done key is a plain Button
            // handed to the panel, not a NumericalPanelDoneButton.
            Key<NumericalPanelBackspaceButton>(keypad, "Backspace");
            // keypad now holds the Panel node, not the root that carries LetterInputPanel, so the
            // panel is found by searching up through the parents.
            Set(keypad.GetComponentInParent<LetterInputPanel>(), "m_doneButton", Widget<Button>(keypad, "Done"));

            var fields = new GameObject("InputFields", typeof(RectTransform));
            fields.transform.position = new Vector3(0f, 1.2f, 0.8f);
            var name = Widget<TMP_InputField>(fields, "Name");
            // The requester sits on the input field's own object and asks for the letter keypad
            // below it, where ModelingField asks for the numeric keypad to the right.
            var requester = name.gameObject.AddComponent<LetterInputPanelRequester>();
            Set(requester, "m_inputfield", name);
            Set(requester, "m_inputPanelPosition", InputPanelPosition.Below);

            BuildAIAssistant();
        }

        /// <summary>A modelling input field that asks for the numeric keypad at its right.</summary>
        private static ModelingInputField ModelingField(TMP_InputField input)
        {
            // Both components go on the input field's object and are given that same
            // TMP_InputField. Shape calls this for every size field of a geo target menu.
            var field = input.gameObject.AddComponent<ModelingInputField>();
            Set(field, "m_inputField", input);
            var requester = input.gameObject.AddComponent<NumericalInputPanelRequester>();
            Set(requester, "m_inputField", input);
            Set(requester, "m_inputPanelPosition", InputPanelPosition.Right);
            return field;
        }

        /// <summary>A keypad: its keys, one a character, under Panel, shown while it is open.</summary>
        private static GameObject Keypad<T>(string name, string characters) where T : NumericalInputPanel
        {
            var keypad = new GameObject(name, typeof(RectTransform));
            var content = Node(keypad, "Panel");
            // The panel component goes on the root, while the reference it is given is the Panel
            // child that holds the keys.
            FillReferences(keypad.AddComponent<T>(), content);
            foreach (var character in characters)
            {
                // Each key is named after its character, for example 'A' gives a key named A. The
                // space key is named Space instead of a blank name.
                var key = Key<CharacterButton>(content, character == ' ' ? "Space" : character.ToString());
                var label = Widget<TextMeshProUGUI>(key.gameObject, "Label");
                label.text = character.ToString();
                // The key's character is the label's own text, so a key types exactly the
                // one-character string it shows, such as "7" or " ".
                Set(key, "m_character", label.text);
                Set(key, "m_buttonText", label);
            }
            // The Panel node is returned, not the root. Later Key calls therefore land among the
            // character keys, and a caller that needs T must look upward for it.
            return content;
        }

        private static T Key<T>(GameObject keypad, string name) where T : MonoBehaviour
        {
            var key = Node(keypad, name);
            // Every key gets a Unity Button before T is added. Only T is returned.
            key.AddComponent<Button>();
            return key.AddComponent<T>();
        }

        /// <summary>
        /// The AI assistant: the record and voice toggles, cancel, the assistant type and the boxes
        /// of the conversation, copied from a template.
        /// </summary>
        private static void BuildAIAssistant()
        {
            var panel = new GameObject("AIAssistant", typeof(RectTransform));
            var assistant = panel.AddComponent<AIAssistantPanel>();
            Set(assistant, "m_recordButton", ToggleButton(Node(panel, "Record")));
            Set(assistant, "m_useVoiceToggle", ToggleButton(Node(panel, "Voice")));
            Set(assistant, "m_cancelButton", Widget<Button>(panel, "Cancel"));
            var type = Widget<TMP_Dropdown>(panel, "Type");
            // The dropdown's caption is a Caption child text, as in the modelling panel's Dropdown
            // helper.
            type.captionText = Widget<TextMeshProUGUI>(type.gameObject, "Caption");
            Set(assistant, "m_aiTypeDropdown", type);
            Set(assistant, "m_textBoxParent", Node(panel, "Boxes").transform);
            Set(assistant, "m_aiConnection", panel.AddComponent<AIConnection>());

            // Built under the placeholders, away from the Boxes node, with source, content and
            // loader children.
            var box = Node(s_placeholders, "TextBox").AddComponent<TextBox>();
            Set(box, "m_sourceText", Widget<TextMeshProUGUI>(box.gameObject, "Source"));
            Set(box, "m_content", Widget<TextMeshProUGUI>(box.gameObject, "Content"));
            Set(box, "m_loader", Node(box.gameObject, "Loader"));
            Set(assistant, "m_textBox", box);
        }
    }
}
