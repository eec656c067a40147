/*
 * A floating keypad that edits the TMP_InputField found on its target transform. Opening the panel
 * saves the field's text and clears it. The keys then edit SelectedInputField directly. Closing
 * restores the saved text, unless OnDone has first replaced it with the edited text, so a submit
 * through Done keeps the new value.
 */
using Talneto.BaselineZPlatform.Systems.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    public class NumericalInputPanel : FloatingInputPanel
    {
        [SerializeField] private Button m_doneButton;
        [SerializeField] private Button m_returnButton;

        private string m_previousValue;

        public TMP_InputField SelectedInputField { get; private set; }

        protected override FloatingPanelType m_panelType => FloatingPanelType.PanelNumeric;


        protected override void Awake()
        {
            base.Awake();

            m_doneButton.onClick.AddListener(OnDone);
        }

        protected override void OpenPanel()
        {
            SelectedInputField = m_targetTransform.GetComponent<TMP_InputField>();
            // Submitting the field, whether from the field or through OnDone, closes the panel.
            SelectedInputField.onSubmit.AddListener(ClosePanel);
            m_previousValue = SelectedInputField.text;
            SelectedInputField.text = string.Empty;
        }

        /// <summary>
        /// This overload matches the string signature of onSubmit; the same method group is removed
        /// again in the parameterless ClosePanel.
        /// </summary>
        private void ClosePanel(string finalText)
        {
            ClosePanel();
        }

        protected override void ClosePanel()
        {
            base.ClosePanel();
            // After a plain close this puts back the text the field had before opening.
            SelectedInputField.text = m_previousValue;
            SelectedInputField.onSubmit.RemoveListener(ClosePanel);
        }

        public void OnDone()
        {
            m_isClosing = true;
            // Saving the current text here makes the restore in ClosePanel keep the typed value.
            m_previousValue = SelectedInputField.text;
            // This raises the submit handler on the field, the same path as a native submit, so
            // the onSubmit listener added in OpenPanel can close the panel.
            ExecuteEvents.Execute<ISubmitHandler>(
                SelectedInputField.gameObject, null, ExecuteEvents.submitHandler);
        }
    }
}
