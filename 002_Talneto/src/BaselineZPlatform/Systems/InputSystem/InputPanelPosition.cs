namespace Talneto.BaselineZPlatform.Systems.InputSystem
{
    /// <summary>
    /// The side of the input field at which its floating keypad appears.
    /// </summary>
    public enum InputPanelPosition
    {
        Right,
        Left,
        Above,
        Below
    }
}
