using System;

namespace Talneto.BaselineZ.HEAD.Systems.ControllerInput
{
    /// <summary>
    /// What the hands and controllers are used for: the hand gestures the user makes and the clicks
    /// held with a pointer.
    /// </summary>
    public interface IControllerInputService
    {
        event EventHandler<HandGesture> HandGestureChanged;

        event EventHandler<ClickAndHoldEventArgs> ClickAndHoldTypeChanged;

        /// <summary>
        /// The user wants clicks held on the objects it finds suitable, until removed.
        /// </summary>
        void AddPointerRequirement(IClickAndHoldUser user);

        void RemovePointerRequirement(IClickAndHoldUser user);
    }
}
