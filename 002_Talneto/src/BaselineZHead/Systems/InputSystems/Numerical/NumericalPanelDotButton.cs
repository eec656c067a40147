/*
 * A keypad key that appends the current culture's decimal separator, at most once per value.
 */
using System.Globalization;

namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    public class NumericalPanelDotButton : NumericalPanelButtonBase
    {
        // Dependent on current language
        private string m_seperator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;

        protected override void OnButtonClicked()
        {
            // E.g. with separator "," the text "3,5" stays unchanged.
            if (!m_numericalInputPanel.SelectedInputField.text.Contains(m_seperator))
            {
                m_numericalInputPanel.SelectedInputField.text += m_seperator;
            }
        }
    }
}
