/*
 * A keypad key that appends its label to the text of the panel's selected input field.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    public class CharacterButton : NumericalPanelButtonBase
    {
        /// <summary>
        /// NaughtyAttributes calls UpdateText when this is edited in the Inspector, which renames
        /// the object and relabels the key.
        /// </summary>
        [SerializeField, OnValueChanged("UpdateText")] private string m_character;
        [SerializeField] private TMP_Text m_buttonText;

        protected override void Awake()
        {
            base.Awake();
        }


        protected override void OnButtonClicked()
        {
            // This appends the shown label text, not m_character; the two agree once UpdateText
            // has run.
            m_numericalInputPanel.SelectedInputField.text += m_buttonText.text;
        }

        private void UpdateText()
        {
            gameObject.name = m_character + "_button";
            m_buttonText.text = m_character;
        }
    }
}
