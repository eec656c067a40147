namespace Talneto.BaselineZPlatform.Systems.MenuPanels.SettingsPanel.Scripts
{
    /// <summary>
    /// How the user points and moves: nothing, the keyboard, the keyboard with a game controller or
    /// with the mouse, or a ray from a tracked controller or hand.
    /// </summary>
    public enum InputType
    {
        None,
        Keyboard,
        KeyboardAndController,
        KeyboardAndMouse,
        Ray
    }
}
