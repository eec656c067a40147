using System;
using System.Collections.Generic;
using System.Linq;
using Talneto.BaselineZPlatform.Systems.ObjectManipulation;

namespace Talneto.BaselineZ.HEAD.Systems.ControllerInput
{
    /// <summary>
    /// What the controller input is used for: gestures and click-and-hold.
    /// </summary>
    public class ControllerInputService : IControllerInputService
    {
        private readonly List<IClickAndHoldUser> m_pointerRequirements = new List<IClickAndHoldUser>();

        public event EventHandler<HandGesture> HandGestureChanged;

        public event EventHandler<ClickAndHoldEventArgs> ClickAndHoldTypeChanged;

        /// <summary>
        /// Called by the gesture detection when a hand starts or ends a gesture.
        /// </summary>
        public void SetHandGesture(HandGesture handGesture)
        {
            HandGestureChanged?.Invoke(this, handGesture);
        }

        public void AddPointerRequirement(IClickAndHoldUser user)
        {
            m_pointerRequirements.Add(user);
        }

        public void RemovePointerRequirement(IClickAndHoldUser user)
        {
            m_pointerRequirements.Remove(user);
        }

        /// <summary>
        /// Called by a pointer as its click is held; the hold counts only on an object that a user
        /// wanting held clicks finds suitable.
        /// </summary>
        public void SetClickAndHold(ClickAndHoldType clickAndHoldType, IBaselineZInteractor interactor)
        {
            if (interactor.TryGetTargetGameObject(out var target) && m_pointerRequirements.Any(user => user.IsGameObjectSuitable(target)))
            {
                ClickAndHoldTypeChanged?.Invoke(this, new ClickAndHoldEventArgs(clickAndHoldType, interactor));
            }
        }
    }
}
