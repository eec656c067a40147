using System;

namespace Talneto.BaselineZ.HEAD.Systems.ControllerInput
{
    /// <summary>
    /// What the controller input is used for: gestures and click-and-hold.
    /// </summary>
    public class ControllerInputService : IControllerInputService
    {
        public event EventHandler<HandGesture> HandGestureChanged;

        /// <summary>
        /// Called by the gesture detection when a hand starts or ends a gesture.
        /// </summary>
        public void SetHandGesture(HandGesture handGesture)
        {
            HandGestureChanged?.Invoke(this, handGesture);
        }
    }
}
