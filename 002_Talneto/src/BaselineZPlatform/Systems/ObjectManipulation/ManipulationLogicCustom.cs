using System.Collections.Generic;
using UnityEngine.XR.Interaction.Toolkit;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// One part of a manipulation (move, rotate or scale): Setup records the start when the grab
    /// begins, Update gives the new value for the current hands.
    /// </summary>
    public abstract class ManipulationLogicCustom<T>
    {
        /// <summary>
        /// The object's pose when the grab began.
        /// </summary>
        protected TransformPose StartPose { get; private set; }

        public virtual void Setup(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable, TransformPose currentTarget)
        {
            StartPose = currentTarget;
        }

        public virtual T Update(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable, TransformPose currentTarget)
        {
            return default;
        }
    }
}
