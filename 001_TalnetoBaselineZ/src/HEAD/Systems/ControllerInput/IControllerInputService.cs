using System;

namespace Talneto.BaselineZ.HEAD.Systems.ControllerInput
{
    /// <summary>
    /// What the hands and controllers are used for: the hand gestures the user makes.
    /// </summary>
    public interface IControllerInputService
    {
        event EventHandler<HandGesture> HandGestureChanged;
    }
}
