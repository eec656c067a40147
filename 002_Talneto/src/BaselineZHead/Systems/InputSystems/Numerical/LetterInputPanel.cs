/*
 * A variant of the numeric panel that reports itself as the letters panel type and keeps all other
 * behaviour.
 */
using Talneto.BaselineZPlatform.Systems.InputSystem;

namespace Talneto.BaselineZHead.Systems.InputSystems.Numerical
{
    public class LetterInputPanel : NumericalInputPanel
    {
        protected override FloatingPanelType m_panelType => FloatingPanelType.PanelLetters;
    }
}
