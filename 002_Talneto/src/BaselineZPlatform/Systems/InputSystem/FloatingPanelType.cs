namespace Talneto.BaselineZPlatform.Systems.InputSystem
{
    /// <summary>
    /// The floating keypads an input field can ask for.
    /// </summary>
    public enum FloatingPanelType
    {
        PanelNumeric,
        PanelLetters
    }
}
