/*
 * A keypad key that confirms the entry through the panel's OnDone.
 */
namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    public class NumericalPanelDoneButton : NumericalPanelButtonBase
    {
        protected override void OnButtonClicked()
        {
            m_numericalInputPanel.OnDone();
        }
    }
}
