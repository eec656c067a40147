namespace Talneto.BaselineZ.HEAD.Systems.ControllerInput
{
    /// <summary>
    /// What the controller input is used for: gestures and click-and-hold.
    /// </summary>
    public class ControllerInputService
    {
    }
}
