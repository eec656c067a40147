/*
 * A keypad key that deletes the last character of the selected field and leaves an empty field
 * unchanged.
 */
namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    public class NumericalPanelBackspaceButton : NumericalPanelButtonBase
    {
        protected override void OnButtonClicked()
        {
            // The guard is needed because Remove with index -1 would throw on empty text.
            if (m_numericalInputPanel.SelectedInputField.text.Length > 0)
            {
                m_numericalInputPanel.SelectedInputField.text =
                    m_numericalInputPanel.SelectedInputField.text.Remove(
                        m_numericalInputPanel.SelectedInputField.text.Length - 1, 1);
            }
        }
    }
}
