namespace Talneto.BaselineZPlatform.Systems.InputSystem
{
    /// <summary>
    /// A device the user gives input with. The files here only name it (an alias in
    /// ControllerHandManager).
    /// </summary>
    public class InputDevice
    {
    }
}
