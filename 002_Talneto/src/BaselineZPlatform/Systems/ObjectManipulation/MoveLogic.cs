/*
 * Computes where the object should be during a grab. It takes the object's position when the grab
 * began and shifts it by how far the average attach point of the grabbing interactors has moved
 * since then. Setup must run first, since Update measures against the center that Setup stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// Moves the object with the hands: it follows the shift of the hands' mean attach point since
    /// the grab.
    /// </summary>
    public class MoveLogic : ManipulationLogicCustom<Vector3>
    {
        private Vector3 m_startHandsCenter;

        public override void Setup(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable, TransformPose currentTarget)
        {
            base.Setup(interactors, interactable, currentTarget);
            m_startHandsCenter = HandsCenter(interactors, interactable, currentTarget.Position);
        }

        public override Vector3 Update(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable, TransformPose currentTarget)
        {
            base.Update(interactors, interactable, currentTarget);
            // Example: a start position of (1,0,0), a start center of (0,1,0) and hands now
            // centered at (0,2,0) give (1,1,0).
            return StartPose.Position + HandsCenter(interactors, interactable, m_startHandsCenter) - m_startHandsCenter;
        }

        private static Vector3 HandsCenter(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable, Vector3 fallback)
        {
            if (interactors.Count == 0)
            {
                // With no interactors, Update passes the start center as the fallback, so the
                // result is exactly the start position.
                return fallback;
            }

            var sum = Vector3.zero;
            foreach (var interactor in interactors)
            {
                sum += interactor.GetAttachTransform(interactable).position;
            }

            return sum / interactors.Count;
        }
    }
}
