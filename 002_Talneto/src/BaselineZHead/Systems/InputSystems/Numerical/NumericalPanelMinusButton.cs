/*
 * A keypad key that toggles a minus sign at the front of the selected field's text.
 */
namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    public class NumericalPanelMinusButton : NumericalPanelButtonBase
    {
        private string m_minusSign = "-";
        
        protected override void OnButtonClicked()
        {
            // E.g. "12" becomes "-12", and pressing again removes the first character to give
            // "12".
            if (m_numericalInputPanel.SelectedInputField.text.Contains(m_minusSign))
            {
                m_numericalInputPanel.SelectedInputField.text =
                    m_numericalInputPanel.SelectedInputField.text.Remove(0, 1);
            }
            else
            {
                // The sign is always added at the front.
                m_numericalInputPanel.SelectedInputField.text = m_minusSign +
                                                                m_numericalInputPanel.SelectedInputField.text;
            }
        }
    }
}
