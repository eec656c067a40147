/*
 * Computes the object's rotation during a grab from the interactors' attach transforms, with one
 * rule for a single interactor and another for two or more. Setup records the reference for the
 * count it sees, and Update uses the reference for the count it sees. A field that Setup did not
 * set keeps its default (identity or forward) or its value from an earlier grab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.Interaction.Toolkit;

namespace Talneto.BaselineZPlatform.Systems.ObjectManipulation
{
    /// <summary>
    /// Rotates the object with the hands: with one hand it turns as the hand has turned since the
    /// grab; with two it turns as the line between the first two hands has turned.
    /// </summary>
    public class RotateLogic : ManipulationLogicCustom<Quaternion>
    {
        private Quaternion m_startHandRotation = Quaternion.identity;
        private Vector3 m_startHandsDirection = Vector3.forward;

        public override void Setup(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable, TransformPose currentTarget)
        {
            base.Setup(interactors, interactable, currentTarget);
            if (interactors.Count == 1)
            {
                m_startHandRotation = interactors[0].GetAttachTransform(interactable).rotation;
            }
            else if (interactors.Count > 1)
            {
                m_startHandsDirection = HandsDirection(interactors, interactable);
            }
        }

        public override Quaternion Update(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable, TransformPose currentTarget)
        {
            base.Update(interactors, interactable, currentTarget);
            if (interactors.Count == 1)
            {
                var handRotation = interactors[0].GetAttachTransform(interactable).rotation;
                // Applies the hand's turn since the grab to the start rotation in world space. If
                // the hand has turned 90° about the world up axis, the object turns 90° about that
                // same axis.
                return handRotation * Quaternion.Inverse(m_startHandRotation) * StartPose.Rotation;
            }

            if (interactors.Count > 1)
            {
                // Only the first two interactors count. The shortest turn taking the start line
                // onto the current line is applied, so twisting the hands about that line itself
                // does not turn the object.
                return Quaternion.FromToRotation(m_startHandsDirection, HandsDirection(interactors, interactable)) * StartPose.Rotation;
            }

            // With no interactors, the object keeps the rotation it has now.
            return currentTarget.Rotation;
        }

        private static Vector3 HandsDirection(List<IXRSelectInteractor> interactors, IXRSelectInteractable interactable)
        {
            // Points from the first interactor's attach point to the second's.
            return interactors[1].GetAttachTransform(interactable).position - interactors[0].GetAttachTransform(interactable).position;
        }
    }
}
